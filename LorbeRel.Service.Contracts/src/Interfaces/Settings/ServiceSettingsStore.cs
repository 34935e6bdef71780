using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using LorbeRel.Service.Contracts.Models;

namespace LorbeRel.Service.Contracts.Interfaces.Settings;

internal sealed class ServiceSettingsStore(ISettings settings, IOptionsMonitor<ServiceSettings> options) : IServiceSettingsStore
{
    public ServiceSettings Cached => options.CurrentValue;

    public Task SetInternetKillSwitch(InternetKillSwitchSettings value) => settings.Write(nameof(ServiceSettings.InternetKillSwitch), value);

    public Task SetSplitTunneling(SplitTunnelingSettings value) => settings.Write(nameof(ServiceSettings.SplitTunneling), value);

    public Task SetIsLocalNetworkBlockEnabled(bool value) => settings.Write(nameof(ServiceSettings.IsLocalNetworkBlockEnabled), value);

    public Task SetUpdateChannel(string value) => settings.Write(nameof(ServiceSettings.UpdateChannel), value);

    public Task SetAllowIncomingConnections(bool value) => settings.Write(nameof(ServiceSettings.AllowIncomingConnections), value);

    public Task SetIsMeshnetWindowsMultiUserTurnOffEnabled(bool value) => settings.Write(nameof(ServiceSettings.IsMeshnetWindowsMultiUserTurnOffEnabled), value);

    public Task SetIsPostQuantumCryptographyEnabled(bool value) => settings.Write(nameof(ServiceSettings.IsPostQuantumCryptographyEnabled), value);

    public Task SetPeriodicTasksTimes(PeriodicTaskTime[] value) => settings.Write(nameof(ServiceSettings.PeriodicTasksTimes), value);
}
