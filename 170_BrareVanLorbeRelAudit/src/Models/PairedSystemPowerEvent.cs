/*
 * A system power event that also carries a PairId Guid.
 */
using System;

namespace BrareVan.LorbeRel.Audit.Models;

public class PairedSystemPowerEvent : SystemPowerEvent
{
    public Guid PairId { get; init; }
}
