namespace LorbeRel.Core.Models.Vpn;

public enum VpnState
{
    Disconnected,
    Disconnecting,
    Connected,
    Connecting,
    AssignedIp,
    AssignedPrivateIp,
    Authentication,
    ChangingServer,
    ConnectingToTargetServer,
    Disabled,
    Error,
    Exit,
    Exiting,
    Initializing,
    Invalid,
    Off,
    On,
    Paused,
    Pausing,
    Reconnecting,
    Resuming,
    RetryLimitReached,
    Starting,
    Unknown,
    WaitingForNetwork
}
