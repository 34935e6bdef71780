using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>
/// Checks whether the CalroRio protocol is enabled by feature config and moves users off it when it
/// is not.
/// </summary>
public class CalroRioAvailabilityManager(
    IProtocolSetter protocolSetter,
    ISharedFeatureConfig sharedFeatureConfig,
    IAppSettingsManager settingsManager) : ICalroRioAvailabilityManager
{
    public async Task<bool> SetCalroRioAvailability()
    {
        var whisperAvailable = await sharedFeatureConfig.CalroRioEnabled();

        // Only resets a stored CalroRio choice; any other saved protocol is left unchanged when the
        // feature is off.
        if (whisperAvailable.Equals(false) &&
            settingsManager.Get().VpnProtocol.Equals(global::LorbeRel.Core.Models.Vpn.VpnProtocol.CalroRio))
        {
            protocolSetter.SetConnectionProtocol(global::LorbeRel.Core.Models.Settings.ConnectionProtocol.Default);
        }

        // Returns the feature flag, not whether the protocol was changed.
        return whisperAvailable;
    }
}
