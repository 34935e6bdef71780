using BrareVan.Infrastructure.Settings;
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Services.Settings;

/// <summary>
/// The auto-connect choices in the user settings store: the current network is auto-connectable
/// when auto-connect on Wi-Fi is chosen and the device is on Wi-Fi.
/// </summary>
public class AutoConnectResolver(ISettings settings, ICurrentNetwork currentNetwork)
    : IAutoConnectResolver, IAutoConnectPersistedSettings
{
    public const string SelectedTypesKey = "AutoConnectTypes";

    public async Task<AutoConnectType[]> GetSelectedAutoConnectTypes() =>
        await settings.Get<AutoConnectType[]>(SelectedTypesKey) ?? [];

    public async Task<bool> IsNetworkAutoConnectable() =>
        currentNetwork.IsConnectedToWifi
        && (await GetSelectedAutoConnectTypes()).Contains(AutoConnectType.OnUntrustedWifi);
}
