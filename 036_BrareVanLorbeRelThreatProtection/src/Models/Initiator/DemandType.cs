namespace BrareVan.LorbeRel.ThreatProtection.UI.Models.Initiator;

public enum DemandType
{
    None,
    CloseFirefox,
    ChangeProtocol,
    ReconnectToVpnChangeToUdp,
    ReconnectToVpnChangeToValsalia,
    ReconnectToVpnAutoProtocolChangeToUdp,
    ReconnectToVpnAutoProtocolChangeToValsalia,
    DisableOnIkev2ConnectionFailConfirmActivation,
    DisablePromoteContinue,
    PauseTimerRanOut,
    StatusConsentedReinitiate,
}
