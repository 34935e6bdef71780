/*
 * Shows a banner with the number of recommended security actions found in a shared threat list,
 * exposing the count, a capped text form and a flag for binding. Activating it subscribes weakly
 * to the list's changes, asks for a threat refresh without awaiting it, reports analytics and
 * raises change notifications. Later list changes repeat the analytics check and the
 * notifications. Deactivating it unsubscribes and clears the shown flag. The command records a
 * click and navigates to the recommended actions page.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Lists;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;

public sealed class ProSecurityIssuesBannerViewModel : Screen
{
    private readonly ThreatInfoList _threatInfoList;
    private readonly IEventFacade _eventFacade;
    private readonly INavigator _navigator;
    private readonly IThreatProtectionAnalytics _analytics;
    /// <summary>
    /// True while the banner was last seen with at least one recommended action, so the shown event
    /// is reported once per appearance.
    /// </summary>
    private bool _isShown;

    public ProSecurityIssuesBannerViewModel(
        ICommandFactory commandFactory,
        ThreatInfoList threatInfoList,
        IEventFacade eventFacade,
        INavigator navigator,
        IThreatProtectionAnalytics analytics)
    {
        _threatInfoList = threatInfoList;
        _eventFacade = eventFacade;
        _navigator = navigator;
        _analytics = analytics;

        ReviewAndResolveCommand = commandFactory.Create("ReviewAndResolveCommand", OnReviewAndResolve);
    }

    public IAsyncRelayCommand ReviewAndResolveCommand { get; }

    /// <summary>
    /// Scans the whole list on every read, and the two properties below each read it again, so
    /// nothing is cached.
    /// </summary>
    public int RecommendedActionsCount => _threatInfoList.Count(IsRecommendedAction);

    public bool HasRecommendedActions => RecommendedActionsCount > 0;

    /// <summary>
    /// Caps the displayed number: 5 gives "5", 99 gives "99", 100 gives "99+".
    /// </summary>
    public string RecommendedActionsCountText => RecommendedActionsCount <= 99
        ? RecommendedActionsCount.ToString()
        : "99+";

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The weak subscription lets the list be held without keeping this view model alive, and
        // it must be paired with the removal in OnDeactivateAsync.
        WeakEventManager<ThreatInfoList, NotifyCollectionChangedEventArgs>.AddHandler(
            _threatInfoList,
            nameof(ThreatInfoList.CollectionChanged),
            OnThreatsChanged);

        // Not awaited, so the notifications below use the current list, and refreshed data arrives
        // later through CollectionChanged.
        _eventFacade.PublishAndForget(new RefreshUnifiedThreats(), cancellationToken);

        ReportBannerShownAnalytics();
        NotifyRecommendedActionsChanged();

        return base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        WeakEventManager<ThreatInfoList, NotifyCollectionChangedEventArgs>.RemoveHandler(
            _threatInfoList,
            nameof(ThreatInfoList.CollectionChanged),
            OnThreatsChanged);

        // Resetting lets the next activation report the banner as shown again if actions remain.
        _isShown = false;

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    /// <summary>
    /// Counts antivirus threats only when quarantined, but counts every vulnerable app whatever its
    /// status.
    /// </summary>
    private static bool IsRecommendedAction(ThreatInfo threat) =>
        (threat.Category == UnifiedThreatCategory.Antivirus &&
         threat.Status == ThreatStatus.Quarantined) ||
        threat.Category == UnifiedThreatCategory.VulnerableApp;

    private void OnThreatsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        ReportBannerShownAnalytics();
        NotifyRecommendedActionsChanged();
    }

    /// <summary>
    /// The three properties are computed with no backing fields, so these notifications are the
    /// only thing that makes bindings read them again.
    /// </summary>
    private void NotifyRecommendedActionsChanged()
    {
        NotifyOfPropertyChange(nameof(RecommendedActionsCount));
        NotifyOfPropertyChange(nameof(RecommendedActionsCountText));
        NotifyOfPropertyChange(nameof(HasRecommendedActions));
    }

    private void ReportBannerShownAnalytics()
    {
        var hasRecommendedActions = HasRecommendedActions;

        // Reports only on a change from none to some: counts going 0 to 2 report, 2 to 3 do not,
        // and 3 to 0 then 0 to 1 report again.
        if (hasRecommendedActions && !_isShown)
        {
            _analytics.TabOrScreenShowed(
                "protect_screen",
                "protect_security_issues_found",
                null);
        }

        _isShown = hasRecommendedActions;
    }

    private Task OnReviewAndResolve(CancellationToken cancellationToken)
    {
        // The click is logged before navigation starts, so it is recorded even if navigation
        // fails.
        _analytics.ButtonClicked(
            "protect_security_issues_found",
            "review_and_resolve",
            null);

        return _navigator.NavigateToProtectionActivityRecommendedActions();
    }
}
