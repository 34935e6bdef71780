using LorbeRel.Service.Contracts.Models;

namespace LorbeRel.Service.Contracts.Interfaces.Settings;

public interface ISettingsManager
{
    event EventHandler? AllowIncomingConnectionChanged;

    int UserId { get; set; }

    KillSwitchSettings GetKillSwitchSettings();

    InternetKillSwitchSettings GetInternetKillSwitchSettings();

    Task SetInternetKillSwitchSettings(InternetKillSwitchSettings settings);

    void SetLocalNetworkBlockSettings(bool enable);

    bool GetLocalNetworkBlockSettings();

    SplitTunnelingSettings GetSplitTunnelingSettings();

    void SetSplitTunnelingSettings(SplitTunnelingSettings settings);

    void SetUpdateChannel(string updateChannel);

    string GetUpdateChannel();

    void SetAllowIncomingConnection(bool value);

    bool GetAllowIncomingConnection();

    void SetMeshnetWindowsMultiUserTurnOffEnabled(bool value);

    bool IsMeshnetWindowsMultiUserTurnOffEnabled();

    void SetPostQuantumCryptographyEnabled(bool value);

    bool IsPostQuantumCryptographyEnabled();

    IDictionary<Guid, DateTime> GetPeriodicTasksTimes();

    void SetPeriodicTasksTimes(IDictionary<Guid, DateTime> times);
}
