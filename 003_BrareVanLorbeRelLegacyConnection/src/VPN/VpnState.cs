namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

/// <summary>
/// Implicit ordinals; reordering changes the numeric value of every stored or compared state.
/// </summary>
public enum VpnState
{
    Disconnected,
    Disconnecting,
    Connected,
    Connecting,
    Waiting,
    Auth,
    GetConfig,
    AssignIp,
    Initializing,
    AssignedIp,
    AssignedPrivateIp,
    Authentication,
    Paused,
    Pausing,
    Resuming,
    RetryLimitReached,
    // The names the VPN service's leak guards and adapter rebind check.
    Exit,
    WaitingForNetwork,
    ConnectingToTargetServer,
    ChangingServer,
    Reconnecting,
}
