/*
 * Maps a triggers response into TriggerInformation records, one per trigger and with one mapped
 * condition per condition. It copies the scheduling fields, turns a missing delay into zero, and
 * merges file and image prefetch URIs into one asset list.
 */
using BrareVan.BrazeWrapper.Models.Responses;
using BrareVan.BrazeWrapper.Models.Responses.Data;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

internal static class TriggerResponseExtensions
{
    public static TriggerInformation[] GetTriggers(this TriggersResponsePayload triggerResponsePayload) =>
        Array.ConvertAll(triggerResponsePayload.Triggers, MapTrigger);

    private static TriggerInformation MapTrigger(TriggersPayload triggerPayload) => new()
    {
        TriggerId = triggerPayload.Data.TriggerId,
        TriggerType = triggerPayload.Type,
        Conditions = MapTriggerConditions(triggerPayload.Conditions),
        ResponseId = triggerPayload.Id,
        Delay = triggerPayload.Delay ?? TimeSpan.Zero,
        StartTime = triggerPayload.StartTime,
        EndTime = triggerPayload.EndTime,
        Priority = triggerPayload.Priority,
        AssetsToPrefetch = CombineAssetUris(
            triggerPayload.Data.FileSourcesToPrefetch,
            triggerPayload.Data.ImageSourcesToPrefetch),
        RawTriggerData = triggerPayload.Data,
    };

    /// <summary>
    /// Files come before images: files [a, b] with images [c] give [a, b, c]. When only one list
    /// has entries, that same array is returned rather than a copy; when neither does, the result
    /// is an empty array.
    /// </summary>
    private static Uri[] CombineAssetUris(Uri[]? files, Uri[]? images)
    {
        if (files is { Length: > 0 } &&
            images is { Length: > 0 })
        {
            return [.. files, .. images];
        }

        if (files is { Length: > 0 })
        {
            return files;
        }

        if (images is { Length: > 0 })
        {
            return images;
        }

        return Array.Empty<Uri>();
    }

    private static TriggerCondition[] MapTriggerConditions(TriggerConditionData[] triggerConditionData) =>
        Array.ConvertAll(triggerConditionData, MapTriggerCondition);

    private static TriggerCondition MapTriggerCondition(TriggerConditionData triggerConditionData) => new()
    {
        Type = triggerConditionData.Type,
        AppIds = triggerConditionData.AppIds,
    };
}
