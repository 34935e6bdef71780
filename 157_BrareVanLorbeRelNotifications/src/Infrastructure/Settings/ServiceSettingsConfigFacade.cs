using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.Settings;

/// <summary>
/// The split tunneling and app kill switch switches as the VPN service keeps them (its "service" settings,
/// read-only from the app); a store that has no value yet reads as off.
/// </summary>
public class ServiceSettingsConfigFacade(ISettings settings) : ISplitTunnelingConfigFacade, IAppKillSwitchConfigFacade
{
    public const string ServiceSettingsKey = "service";

    private readonly ISettings _service = settings.Create((SettingsKey)ServiceSettingsKey, new SettingsPrefix(""));

    async Task<bool> ISplitTunnelingConfigFacade.GetIsEnabled() =>
        (await _service.Get<SplitTunnelingSettings>(nameof(ServiceSettings.SplitTunneling)))?.IsEnabled == true;

    async Task<bool> IAppKillSwitchConfigFacade.GetIsEnabled() =>
        (await _service.Get<KillSwitchSettings>(nameof(ServiceSettings.KillSwitch)))?.IsEnabled == true;
}
