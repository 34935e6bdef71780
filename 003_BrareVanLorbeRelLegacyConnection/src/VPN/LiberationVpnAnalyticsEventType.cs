/*
 * Analytics event kinds, 29 in all, numbered implicitly from 0 in declaration order, so inserting
 * a member shifts the value of every later one.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

public enum LiberationVpnAnalyticsEventType
{
    ConnectionStepReached,
    TelioStart,
    ApplyDns,
    ApplyIps,
    TelioDependenciesLoad,
    MagicDns,
    SuccessfullyRetriedSettingUpAdapter,
    Connection,
    Failed,
    MeshnetFail,
    MeshnetRetryFallback,
    NetworkFail,
    TelioConnectionSuccess,
    ValsaLiaAdapterIpSetupError,
    ValsaLiaDnsSetupError,
    ValsaLiaSetupError,
    ValsaliaAdapterConfiguration,
    AdapterSetupFailure,
    ConnectFailed,
    ConnectSucceeded,
    ConnectionSetupSuccess,
    DnsConfigurationFailure,
    Error,
    Info,
    TelioRecovery,
    /// <summary>
    /// ConnectionStep is a distinct member with value 25, not an alias of ConnectionStepReached,
    /// which is 0.
    /// </summary>
    ConnectionStep,
    MagicDnsFailed,
    MonitorTelioAdapterRetrySuccessfulSetup,
    TelioDllMissing,
}
