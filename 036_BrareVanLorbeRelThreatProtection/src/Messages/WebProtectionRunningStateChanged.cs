/*
 * In-process event that carries a feature state; State holds the enum's zero value until it is
 * set.
 */
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using IBaseEvent = BrareVan.Communication.InProcess.IBaseEvent;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages;

public struct WebProtectionRunningStateChanged : IBaseEvent
{
    public ThreatProtectionFeatureState State { get; set; }
}
