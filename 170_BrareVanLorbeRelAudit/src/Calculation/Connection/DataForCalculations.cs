/*
 * Holds the inputs for a connection-time calculation: stored calculations and VPN events keyed by
 * date, plus the related event sets.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.Audit.Models;

namespace BrareVan.LorbeRel.Audit.Calculation.Connection;

public class DataForCalculations
{
    public Dictionary<DateTime, AuditCalculation> CalculationsByDate { get; set; }
    public Dictionary<DateTime, List<AuditEvent>> VpnEventsByDate { get; set; }
    /// <summary>
    /// The today and yesterday lists are kept apart from the date-keyed VPN event dictionary.
    /// </summary>
    public List<AuditEvent> VirtualVpnEventsToday { get; set; }
    public List<AuditEvent> VirtualVpnEventsYesterday { get; set; }
    public AuditEvent LatestVpnAuditEventBeforeYesterday { get; set; }
}
