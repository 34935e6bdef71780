/*
 * Autofac module that registers ThreatProtectionAnalytics under IThreatProtectionAnalytics through
 * the shared Singletons() helper.
 */
using Autofac;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Configuration;

internal class AnalyticsModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons().Add<ThreatProtectionAnalytics, IThreatProtectionAnalytics>();
    }
}
