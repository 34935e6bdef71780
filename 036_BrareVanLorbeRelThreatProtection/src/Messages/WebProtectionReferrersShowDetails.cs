/*
 * In-process event that carries a referrer; unlike the popup events, its Referrer property is
 * settable.
 */
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using IBaseEvent = BrareVan.Communication.InProcess.IBaseEvent;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages;

public struct WebProtectionReferrersShowDetails(Referrer referrer) : IBaseEvent
{
    public Referrer Referrer { get; set; } = referrer;
}
