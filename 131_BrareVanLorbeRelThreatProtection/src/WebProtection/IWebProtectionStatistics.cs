using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions;

/// <summary>
/// Daily web protection totals; null when the statistics are not available.
/// </summary>
public interface IWebProtectionStatistics
{
    Task<IReadOnlyList<WebProtectionDayTotals>?> GetDailyTotals(DateOnly from, DateOnly to);
}
