using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Helpers;

public static class LegacyConnectionOriginHelper
{
    /// <summary>
    /// An origin with the same name keeps it; errors, timeouts and meshnet device disconnects are not the
    /// user's doing; every other disconnect was asked for by the user and reads as Cancel.
    /// </summary>
    public static SetAsyncDisconnectRequestedEventArgs ConvertRequestEvent(DisconnectAnalyticsData? analyticsData)
    {
        var origin = analyticsData?.Origin ?? DisconnectOrigin.Unknown;
        return new(origin switch
        {
            _ when Enum.TryParse<ConnectionActionIntentOrigin>(origin.ToString(), out var same) => same,
            DisconnectOrigin.FromException or DisconnectOrigin.ConnectionTimeout => ConnectionActionIntentOrigin.ErrorDrain,
            DisconnectOrigin.MeshnetDisconnectDevice => ConnectionActionIntentOrigin.MeshnetPeerPause,
            DisconnectOrigin.DisconnectPause => ConnectionActionIntentOrigin.Pause,
            _ => ConnectionActionIntentOrigin.Cancel,
        });
    }
}
