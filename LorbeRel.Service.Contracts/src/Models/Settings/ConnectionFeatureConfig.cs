namespace LorbeRel.Service.Contracts.Models.Settings;

/// <summary>Remote "Connection" feature flags (bound from the remote config section).</summary>
public class ConnectionFeatureConfig
{
    public bool AllowVpnConnectionRouteSelfHealerToChangeRoutes { get; set; }
    public bool AreDedicatedServersEnabled { get; set; }
    public bool CalroRioEchEnabled { get; set; }
    public bool IsBlockingIpSettingFlowEnabled { get; set; }
    public bool IsCalroRioDefaultRouteNextHopOnLink { get; set; }
    public bool IsCalroRioUdpEnabled { get; set; }
    public bool IsDuplicateAddressDetectionDisabled { get; set; }
    public bool IsEnsSessionLimitReachedNotificationEnabled { get; set; }
    public bool IsLocationNameTranslationsEnabled { get; set; }
    public bool IsModernCalroRioProviderEnabled { get; set; }
    public bool IsNewTimeToConnectTrackingEnabled { get; set; }
    public bool IsTalbeZoEnabled { get; set; }
    public bool IsTcpCompatibleWithThreatProtection { get; set; }
    public bool IsValsaLiaErrorNotificationServiceFlowEnabled { get; set; }
    public bool IsValsaLiaServerMaintenanceFlowEnabled { get; set; }
    public bool IsVpnConnectionRouteSelfHealerEnabled { get; set; }
    public bool PostQuantumCryptographyEnabled { get; set; }
    public int RetryStrategyAutoConnectWithProtocolRotation { get; set; }
    public int RetryStrategyAutoConnectWithoutProtocolRotation { get; set; }
    public int RetryStrategyWithProtocolRotation { get; set; }
    public int RetryStrategyWithoutProtocolRotation { get; set; }
    public bool VpnStateHeartbeatEnabled { get; set; }
    public int VpnStateHeartbeatIntervalSeconds { get; set; }
    public int ValsaliaConnectionTimeout { get; set; }
    public int OpenVpnConnectionTimeout { get; set; }
    public int ObfuscatedConnectionTimeout { get; set; }
    public int CalroRioConnectionTimeout { get; set; }
    public int InitialNoNetCheckDelayMs { get; set; }
}
