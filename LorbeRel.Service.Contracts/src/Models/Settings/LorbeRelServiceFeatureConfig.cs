namespace LorbeRel.Service.Contracts.Models.Settings;

public class LorbeRelServiceFeatureConfig
{
    public bool EnabledVpnServiceExclusion { get; set; }

    public bool FendatoWorkerErrorAggregationEnabled { get; set; }

    public bool ForceLocalAccessThroughExitNodeEnabled { get; set; }

    public bool IsAccessTokenStoringToWCMEnabled { get; set; }

    public bool IsAuditEnabled { get; set; }

    public bool IsNewMachineUuidLogicEnabled { get; set; }

    public bool IsTelioDllInitializingImprovementEnabled { get; set; }

    public bool IsVpnAdapterRebindEnabled { get; set; }

    public int OpenVpnRxBufferSize { get; set; }

    public int OpenVpnTxBufferSize { get; set; }

    public bool PeerStatusRelyOnLinkState { get; set; }

    public bool SetDnsOnEveryConnectCall { get; set; }

    public bool TelioKeysUpdatingEnabled { get; set; }

    public bool ValsaliaAdapterAlwaysCreated { get; set; }

    public bool WireGuardRoamingPreventionEnabled { get; set; }
}
