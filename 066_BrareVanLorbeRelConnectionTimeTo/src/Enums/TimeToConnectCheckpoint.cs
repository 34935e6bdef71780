#nullable enable

namespace BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;

/// <summary>
/// Checkpoints used by time-to-connect observability.
/// </summary>
public enum TimeToConnectCheckpoint
{
    /// <summary>
    /// No checkpoint has been marked.
    /// </summary>
    None,

    /// <summary>
    /// Connect intent was accepted and started by the observer.
    /// </summary>
    IntentReceived,

    /// <summary>
    /// Connect processor check for firewall and meshnet service readiness started.
    /// </summary>
    ServiceReadinessWaitStarted,

    /// <summary>
    /// Connect processor check for firewall and meshnet service readiness completed.
    /// </summary>
    ServiceReadinessWaitCompleted,

    /// <summary>
    /// Connection parameters were corrected after readiness checks.
    /// </summary>
    ConnectionParametersCorrected,

    /// <summary>
    /// Connection intent analytics started.
    /// </summary>
    IntentAnalyticsStarted,

    /// <summary>
    /// Connection intent analytics completed.
    /// </summary>
    IntentAnalyticsCompleted,

    /// <summary>
    /// Connection context requested by connection processor.
    /// </summary>
    ConnectionContextRequestSent,

    /// <summary>
    /// Connection context created by server selection service.
    /// </summary>
    ConnectionContextCreated,

    /// <summary>
    /// Server selection started.
    /// </summary>
    ServerSelectionStarted,

    /// <summary>
    /// Dedicated server resolution overall process started.
    /// </summary>
    DedicatedServerResolutionStarted,

    /// <summary>
    /// Dedicated server resolution overall process completed.
    /// </summary>
    DedicatedServerResolutionCompleted,

    /// <summary>
    /// API query process started.
    /// </summary>
    ServerQueryStarted,

    /// <summary>
    /// API query process completed.
    /// </summary>
    ServerQueryCompleted,

    /// <summary>
    /// Process of building the connection process settings (DNS, split tunneling, etc.) started.
    /// </summary>
    ConnectionSettingsBuildStarted,

    /// <summary>
    /// Process of building the connection process settings (DNS, split tunneling, etc.) completed.
    /// </summary>
    ConnectionSettingsBuildCompleted,

    /// <summary>
    /// Server selection completed.
    /// </summary>
    ServerSelectionCompleted,

    /// <summary>
    /// Connect request sent by connection processor.
    /// </summary>
    ServiceConnectRequestSent,

    /// <summary>
    /// Connect request sent to daemon after local service validation.
    /// </summary>
    ServiceConnectDispatched,

    /// <summary>
    /// Connect request received by daemon.
    /// </summary>
    ServiceConnectRequestReceived,

    /// <summary>
    /// Tunnel configuration build started.
    /// </summary>
    TunnelConfigBuildStarted,

    /// <summary>
    /// Tunnel configuration build completed.
    /// </summary>
    TunnelConfigBuildCompleted,

    /// <summary>
    /// Tear down of previously established connection started.
    /// </summary>
    PreviousTunnelTeardownStarted,

    /// <summary>
    /// Tear down of previously established connection completed.
    /// </summary>
    PreviousTunnelTeardownCompleted,

    /// <summary>
    /// Starting of active protocol manager.
    /// </summary>
    ProtocolManagerHandoffStarted,

    /// <summary>
    /// Step in connection process reported connecting state.
    /// </summary>
    TunnelConnectingReported,

    /// <summary>
    /// Step in connection process reported waiting state.
    /// </summary>
    TunnelWaitingReported,

    /// <summary>
    /// Step in connection process reported authenticating state.
    /// </summary>
    TunnelAuthenticatingReported,

    /// <summary>
    /// Step in connection process reported fetching config state.
    /// </summary>
    TunnelFetchingConfigReported,

    /// <summary>
    /// Step in connection process reported assigning IP address state.
    /// </summary>
    TunnelAssigningIpReported,

    /// <summary>
    /// Step in connection process reported success.
    /// </summary>
    TunnelConnectedReported,

    /// <summary>
    /// Tunnel DNS leak protection setup started.
    /// </summary>
    DnsLeakProtectionStarted,

    /// <summary>
    /// Tunnel DNS leak protection setup completed.
    /// </summary>
    DnsLeakProtectionCompleted,

    /// <summary>
    /// Tunnel IPv6 leak protection setup started.
    /// </summary>
    LeakProtectionStarted,

    /// <summary>
    /// Tunnel IPv6 leak protection setup completed.
    /// </summary>
    LeakProtectionCompleted,

    /// <summary>
    /// Tunnel network adapter rebind started.
    /// </summary>
    AdapterRebindStarted,

    /// <summary>
    /// Tunnel network adapter rebind completed.
    /// </summary>
    AdapterRebindCompleted,

    /// <summary>
    /// Split-tunnel TCP/IP rule application started.
    /// </summary>
    SplitTunnelingStarted,

    /// <summary>
    /// Split-tunnel TCP/IP rule application completed.
    /// </summary>
    SplitTunnelingCompleted,

    /// <summary>
    /// Killing of connection that prevents establishing connection started.
    /// </summary>
    ExistingConnectionKillingStarted,

    /// <summary>
    /// Killing of connection that prevents establishing connection completed.
    /// </summary>
    ExistingConnectionKillingCompleted,

    /// <summary>
    /// Required changes of meshnet state if needed started.
    /// </summary>
    MeshNetLeakGuardStarted,

    /// <summary>
    /// Required changes of meshnet state if needed completed.
    /// </summary>
    MeshNetLeakGuardCompleted,

    /// <summary>
    /// VPN tunnel connection process completed.
    /// </summary>
    ConnectionSecured,
    // Names the callers (017, 041, 042, 111) use: the first four are older names of the members above.
    Unknown = None,
    NotSet = None,
    Intent = IntentReceived,
    Secured = ConnectionSecured,
    ConnectCalled = ConnectionSecured + 1,
    ConnectIntentAnalyticsRaised,
    ConnectOpeningTtcAttempt,
    ConnectPreferencesPersisted,
    ConnectProtocolResolved,
    ConnectServerGroupValidated,
    ConnectServiceReady,
    ConnectStateChangedToConnecting,
    EnterVpnConnectionManager,
    ExitVpnConnectionManager,
    VpnConnectionRequestReceived,
    CurrentVpnManagerInitialized,
    VpnConfigCreationStarted,
    VpnConfigCreated,
    AdapterStatusConnecting,
    AdapterStatusAuthentication,
    AdapterStatusAssignedIp,
    AdapterStatusAssignedPrivateIp,
    AdapterStatusConnected,
    AdapterStatusDisconnected,
    VpnConnectionStateConnected,
    DnsLeakApplyStarted,
    DnsLeakApplyCompleted,
    LeakGuardStarted,
    LeakGuardCompleted,
    VpnAdapterRebindCompleted,
    SplitTunnelingApplyStarted,
    SplitTunnelingApplyCompleted,
    TcpKillerApplyCompleted,
    MeshnetLeakGuardApplyStarted,
    MeshnetLeakGuardApplyCompleted,
    ReceivedConnectAssistantStatusRequest,
    VpnStatusChangedCallbackSent,
    VpnStatusChangedProcessingCompleted,
}
