using BrareVan.Infrastructure.Settings;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Services.Settings;

/// <summary>
/// The user's connection choices in the user settings store; the VPN protocol is the one of the
/// app's saved settings.
/// </summary>
public class ConnectionConfigFacade(ISettings settings, IAppSettingsManager appSettings)
    : IConnectionConfigFacade, IConnectionSettingsManager, IProtocolSetter, IPreferredLocationPersistedSettings, IAutoProtocolChangeConfigStore
{
    public Task<ConnectionProtocol> GetConnectionProtocol() => settings.Get<ConnectionProtocol>(nameof(ConnectionProtocol));

    public void SetConnectionProtocol(ConnectionProtocol protocol) =>
        settings.Write(nameof(ConnectionProtocol), protocol).GetAwaiter().GetResult();

    public Task<VpnProtocol> GetVpnProtocol() => Task.FromResult(appSettings.Get().VpnProtocol);

    public Task<bool> SetVpnProtocolIfChanged(VpnProtocol vpnProtocol)
    {
        if (appSettings.Get().VpnProtocol == vpnProtocol)
        {
            return Task.FromResult(false);
        }

        appSettings.Save(s => s.VpnProtocol = vpnProtocol);
        return Task.FromResult(true);
    }

    public Task<ConnectionType> GetConnectionType() => settings.Get<ConnectionType>(nameof(ConnectionType));

    public Task SetConnectionType(ConnectionType connectionType) => settings.Write(nameof(ConnectionType), connectionType);

    public async Task<VpnServerQuery> GetConnectionQueryOrDefault() =>
        await settings.Get<VpnServerQuery>("ConnectionQuery") ?? new VpnServerQuery();

    public Task SetConnectionQuery(VpnServerQuery query) => settings.Write("ConnectionQuery", query);

    public Task<bool> GetPostQuantumCryptographyEnabled() => settings.Get<bool>("PostQuantumCryptographyEnabled");

    public Task SetPostQuantumCryptographyEnabled(bool enabled) => settings.Write("PostQuantumCryptographyEnabled", enabled);

    public Task<bool> GetIsFastestChosenForPreferredLocation() => settings.Get<bool>("IsFastestChosenForPreferredLocation");

    public Task SetDialogShown(bool shown) => settings.Write("AutoProtocolChangeDialogShown", shown);
}
