using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.Family.WebProtection;

/// <summary>
/// Stands in for the Threat Protection module when it is not loaded.
/// </summary>
internal sealed class UnavailableWebProtectionStatistics : IWebProtectionStatistics
{
    /// <summary>
    /// Logged once per instance.
    /// </summary>
    public UnavailableWebProtectionStatistics(ILogger<UnavailableWebProtectionStatistics> logger)
        => logger.LogWarning("The Threat Protection module is not loaded, web protection blocks are not reported to the family backend");

    // The null collection, not an empty one: a day without statistics must never be reported as a zero count.
    public Task<IReadOnlyList<WebProtectionDayTotals>?> GetDailyTotals(DateOnly from, DateOnly to) => Task.FromResult<IReadOnlyList<WebProtectionDayTotals>?>(null);
}
