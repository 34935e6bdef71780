/*
 * Readonly struct event that carries one threat ID string, set once by its constructor.
 */
using IBaseEvent = BrareVan.Communication.InProcess.IBaseEvent;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages.Statistics;

public readonly struct RemoveWebThreatFromHistory(string threatId) : IBaseEvent
{
    public string ThreatId { get; } = threatId;
}
