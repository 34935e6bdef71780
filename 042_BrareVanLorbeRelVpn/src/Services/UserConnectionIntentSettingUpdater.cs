/*
 * Clears the stored connect intent when a LegacyDisconnectRequested event arrives. It writes false
 * through IUserConnectionIntentSetting unless the origin, after conversion by
 * LegacyConnectionOriginHelper, is one of the excluded origins.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Analytics;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using BrareVan.LorbeRel.Vpn.Helpers;

namespace BrareVan.LorbeRel.Vpn.Services;

internal class UserConnectionIntentSettingUpdater : 
    IUserConnectionIntentSettingUpdater, 
    IEventHandler<LegacyDisconnectRequested>
{
    private readonly IUserConnectionIntentSetting _userConnectionIntentSetting;

    public UserConnectionIntentSettingUpdater(IUserConnectionIntentSetting userConnectionIntentSetting)
    {
        _userConnectionIntentSetting = userConnectionIntentSetting;
    }

    public async Task Handle(LegacyDisconnectRequested request, CancellationToken cancellationToken)
    {
        // The request's analytics data is converted to the newer origin type before the check; the
        // cancellation token is not passed on to the write.
        SetAsyncDisconnectRequestedEventArgs analyticsData = LegacyConnectionOriginHelper.ConvertRequestEvent(request.AnalyticsData);
        if (ShouldSettingBeUpdated(analyticsData.Origin))
        {
            await _userConnectionIntentSetting.SetLastUserIntentWasToConnect(false);
        }
    }

    /// <summary>
    /// Five origins are excluded: Unknown, ErrorDrain, UninitializedServiceState, MeshnetPeerPause
    /// and DedicatedIpTokenExpired. Any other origin, including enum values not listed here, falls
    /// to the default arm and updates the setting.
    /// </summary>
    private static bool ShouldSettingBeUpdated(ConnectionActionIntentOrigin origin)
    {
        return origin switch
        {
            ConnectionActionIntentOrigin.Unknown 
            or ConnectionActionIntentOrigin.ErrorDrain 
            or ConnectionActionIntentOrigin.UninitializedServiceState 
            or ConnectionActionIntentOrigin.MeshnetPeerPause 
            or ConnectionActionIntentOrigin.DedicatedIpTokenExpired => false, 
            _ => true, 
        };
    }
}
