namespace LorbeRel.ServiceProxy.Settings;

public interface ISettingsGrpc
{
    Task ApplyStoredKillSwitchSettings(string[] whitelistApps);
    Task PauseKillSwitch();
    Task UnpauseKillSwitch();
    Task SetUserId(int userId);
    Task SetUpdateChannel(string updateChannel);
    Task SetInternetKillSwitch(InternetKillSwitchSettingsProxy settings);
    Task SetLocalNetworkBlock(bool enable);
    Task PauseInternetKillSwitch();
    Task UnpauseInternetKillSwitch();
    Task SetAllowIncomingConnection(bool allowIncomingConnection);
    Task ChangeUserConnectionPreference(bool userRequestedDisconnect);
    Task<bool> IsLeakBlockEnabled();
    Task<bool> ToggleInternetUsingLeakBlock(bool enable);
    Task SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled);
    Task SetPostQuantumCryptographyEnabled(bool postQuantumCryptographyEnabled);
    Task RemoveAppStartScheduledTask();
}
