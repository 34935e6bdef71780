/*
 * Resolves IWebProtectionApi from the module container on each call, queries the daily summary for
 * a day range and converts each summary into WebProtectionDayTotals; a failed query yields null
 * instead of a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using ThreatProtection.Contracts.WebProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Web
{
    /// <summary>
    /// Exposes the per-day web protection totals.
    ///
    /// <para>
    /// The module container is obtained on demand because it may not have been built yet
    /// when this bridge is created.
    /// </para>
    /// </summary>
    internal sealed class WebProtectionStatisticsBridge : IWebProtectionStatistics
    {
        private readonly Func<IServiceProvider?> _moduleServices;

        public WebProtectionStatisticsBridge(Func<IServiceProvider?> moduleServices)
        {
            _moduleServices = moduleServices;
        }

        /// <summary>
        /// The inclusive day range becomes a half-open span in local time. For example, days D to
        /// D+2 query from midnight of D up to midnight of D+3, so the last day is fully covered.
        /// </summary>
        public async Task<IReadOnlyList<WebProtectionDayTotals>?> GetDailyTotals(DateOnly from, DateOnly to)
        {
            var (success, dailySummary) = await ModuleServices()
                .GetRequiredService<IWebProtectionApi>()
                .GetDailySummary(LocalMidnight(from), LocalMidnight(to.AddDays(1)))
                .ConfigureAwait(false);

            return success
                ? [.. dailySummary.Select(ToDayTotals)]
                : null;
        }

        private static DateTime LocalMidnight(in DateOnly day)
            => day.ToDateTime(TimeOnly.MinValue, DateTimeKind.Local);

        private static WebProtectionDayTotals ToDayTotals(WebProtectionDailySummary day)
            => new(
                DateOnly.FromDateTime(day.Date),
                day.AdsBlocked,
                day.TrackersBlocked,
                day.MaliciousWebsitesBlocked,
                day.ScamWebsitesBlocked);

        /// <summary>
        /// Throws InvalidOperationException while the provider delegate still returns null, so
        /// calls made before the container exists fail with a clear message rather than a null
        /// reference.
        /// </summary>
        private IServiceProvider ModuleServices()
        {
            var services = _moduleServices();
            return services
                ?? throw new InvalidOperationException(
                    "WebProtectionStatisticsBridge was used before the module container was built.");
        }
    }
}
