/*
 * Lists the triggers recorded as the source of a kill-switch operation.
 */
namespace LorbeRel.Service.InternetKillSwitch;

public enum InternetKillSwitchOperationSource
{
    SettingsUpdate, OnAfterInit, Pause, MeshnetStateChange, VpnConnectionStateChange
}
