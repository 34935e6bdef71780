using System.IO;
using System.Text.Json;
using BrareVan.BrazeWrapper.Sdk.Models;
using BrareVan.Liberation.Configuration;

namespace BrareVan.LorbeRel.BrazeNotifications.SdkImplementations;

/// <summary>
/// Keeps the push listener state (keys and endpoint) in a file under the user's app data.
/// </summary>
internal sealed class BrazePushSubscriptionStore : IBrazePushSubscriptionStore
{
    private static string FilePath => Path.Combine(ApplicationPaths.LocalAppData, "braze_push.json");

    public void Save(PushListenerState state)
    {
        Directory.CreateDirectory(ApplicationPaths.LocalAppData);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(state));
    }

    public PushListenerState? Get() => File.Exists(FilePath) ? JsonSerializer.Deserialize<PushListenerState>(File.ReadAllText(FilePath)) : null;

    public void Clear()
    {
        if (File.Exists(FilePath))
        {
            File.Delete(FilePath);
        }
    }
}
