using LorbeRel.Service.Contracts.Models;

namespace LorbeRel.Service.Contracts.Interfaces.Settings;

/// <summary>Reads the service settings from the bound options and writes them through the "service" settings store.</summary>
public interface IServiceSettingsStore
{
    ServiceSettings Cached { get; }

    Task SetInternetKillSwitch(InternetKillSwitchSettings value);

    Task SetSplitTunneling(SplitTunnelingSettings value);

    Task SetIsLocalNetworkBlockEnabled(bool value);

    Task SetUpdateChannel(string value);

    Task SetAllowIncomingConnections(bool value);

    Task SetIsMeshnetWindowsMultiUserTurnOffEnabled(bool value);

    Task SetIsPostQuantumCryptographyEnabled(bool value);

    Task SetPeriodicTasksTimes(PeriodicTaskTime[] value);
}
