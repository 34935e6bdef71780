using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using ThreatProtection.Contracts.WebProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;

public interface IWebProtectionStatistics
{
    Task<IReadOnlyList<WebProtectionDayTotals>?> GetDailyTotals(DateOnly from, DateOnly to);
}
