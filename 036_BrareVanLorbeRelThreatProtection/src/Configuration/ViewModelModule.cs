/*
 * An Autofac module that registers the threat protection view models. The window manager, the
 * container view models, the modals, and the Pro and Lite screen parts are registered through the
 * Singletons() chain, so one instance of each is handed out and any state it holds is kept between
 * uses. ProtectZone, ProtectZoneViewModel and the system scan and upgrade view models are
 * registered through Transients(), so each resolve creates a new instance.
 */
using Autofac;
using Caliburn.Micro;
using BrareVan.LorbeRel.ThreatProtection.UI.Common;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.FeatureDisclaimer;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AntiMalware.Popups;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.Overview.Popups;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Lite;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Modals;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Statistics;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Configuration;

/// <summary>
/// Autofac calls Load when this module is registered with a ContainerBuilder, and every
/// registration below is added in that single call.
/// </summary>
internal class ViewModelModule : Autofac.Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Because each of these types is shared, a view model injected into several parents is one
        // object, and a change made through one parent is seen by all of them. A type missing from
        // both lists can't be resolved through this module, so a new view model must be added to
        // one of them.
        builder.Singletons()
            // Singleton because there must be always one instance of WindowManager available.
            .Add<WindowManager, IWindowManager>(null, false, false, false)

            // Singleton because At this point of time, nothing more than just one instance should be used by any feature.
            .Add<ContainerViewModel>()

            .Add<MalwareModalViewModel>()
            .Add<VulnerabilityScannerModalViewModel>()
            .Add<AdsModalViewModel>()
            .Add<TrackerModalViewModel>()
            .Add<ScamAndFraudAlertModalViewModel>()
            .Add<MaliciousWebsitesModalViewModel>()
            .Add<OverviewLearnMoreViewModel>()

            .Add<LiteStatisticsBarChartViewModel>()
            .Add<CookieBannerHiderFeatureDisclaimerViewModel>()
            .Add<EnhancedScamAlertFeatureDisclaimerViewModel>()
            .Add<ProtectContainerViewModel>()

            // Pro redesign
            .Add<ProViewModel>()
            .Add<ProHeroBannerViewModel>()
            .Add<ProSecurityIssuesBannerViewModel>()
            .Add<ProProtectionStatusCardViewModel>()
            .Add<ProScamCheckerCardViewModel>()
            .Add<ProProtectionActivityViewModel>()
            .Add<ProtectionActivityViewModel>()
            .Add<ProtectionHistoryModalViewModel>()
            .Add<ProSettingsBarViewModel>()
            .Add<AppUpdateBannerViewModel>()
            .Add<SettingsViewModel>()
            .Add<AntiMalwareSectionViewModel>()
            .Add<AdvancedBrowsingProtectionSectionViewModel>()
            .Add<AdAndTrackerBlockerSectionViewModel>()
            .Add<AdAndTrackerBlockerOffScreenCardViewModel>()
            .Add<MalwareScannerSettingsViewModel>()

            // Lite redesign
            .Add<LiteViewModel>()
            .Add<LiteHeroBannerViewModel>()
            .Add<LiteProtectionStatusCardViewModel>()
            .Add<LiteScamCheckerCardViewModel>()
            .Add<LiteProtectionActivityViewModel>()
            .Add<LiteProUpsellViewModel>()
            .Add<LiteVpnConnectionBannerViewModel>();

        // Each resolve here gives a fresh object, so several protect zones or cards can exist at
        // once with separate state. Three of these entries pass explicit arguments, as
        // WindowManager does above.
        builder.Transients()
            .Add<ProtectZone>(null, false)
            .Add<ProtectZoneViewModel>()
            .Add<SystemScanCardViewModel>(null, false)
            .Add<UpgradeButtonViewModel>(null, false);
    }
}
