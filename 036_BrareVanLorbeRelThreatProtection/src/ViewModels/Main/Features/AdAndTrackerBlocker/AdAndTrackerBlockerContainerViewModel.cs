/*
 * Hosts three child screens (the combined blocker screen, the ad blocker and the tracker blocker)
 * and keeps one of them active at a time. WithRedirect picks the child from a redirect token, and
 * Load or activation of this container then activates that child. ResetDefaultScreen points the
 * choice back at the combined screen. Screen-shown analytics are passed on to whichever child was
 * picked. Selection analytics are sent by the container itself, with a button name that depends on
 * where the tab was selected from.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using RalsaFen.Controls.Controls.Icons;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AdAndTrackerBlocker;

public class AdAndTrackerBlockerContainerViewModel : Conductor<ISendAnalytics>.Collection.OneActive, ITab, ISendAnalytics, IWithRedirect<ITab>
{
    private readonly AdAndTrackerBlockerViewModel _adAndTrackerBlockerViewModel;
    private readonly AdBlockerViewModel _adBlockerViewModel;
    private readonly TrackerBlockerViewModel _trackerBlockerViewModel;
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionAnalytics _analytics;

    /// <summary>
    /// Child that Load and OnActivateAsync will activate; only WithRedirect and ResetDefaultScreen
    /// change it after construction.
    /// </summary>
    private ISendAnalytics _screenToLoadOnNavigation;
    /// <summary>
    /// Every code path that sets _screenToLoadOnNavigation sets this to the same child, so
    /// screen-shown analytics always report the screen that is about to be displayed.
    /// </summary>
    private ISendAnalytics _analyticsSender;
    private ThreatProtectionTranslationKeys _title = ThreatProtectionTranslationKeys.AdAndTrackerBlockerTitle;
    private IconTypes _icon = IconTypes.Blocker;

    public AdAndTrackerBlockerContainerViewModel(
        AdAndTrackerBlockerViewModel adAndTrackerBlockerViewModel,
        AdBlockerViewModel adBlockerViewModel,
        TrackerBlockerViewModel trackerBlockerViewModel,
        IEventFacade eventFacade,
        IThreatProtectionAnalytics analytics,
        ICommandFactory commandFactory)
    {
        _adAndTrackerBlockerViewModel = adAndTrackerBlockerViewModel;
        _adBlockerViewModel = adBlockerViewModel;
        _trackerBlockerViewModel = trackerBlockerViewModel;
        _eventFacade = eventFacade;
        _analytics = analytics;

        // Until a redirect says otherwise, the combined screen is the one shown and the one
        // reporting analytics.
        _screenToLoadOnNavigation = _adAndTrackerBlockerViewModel;
        _analyticsSender = _adAndTrackerBlockerViewModel;

        ResetDefaultScreenCommand = commandFactory.Create("ResetDefaultScreenCommand", ResetDefaultScreen);
    }

    public ThreatProtectionTranslationKeys Title
    {
        get => _title;
        set
        {
            // Returning early on an equal value avoids raising a property change when nothing
            // changed.
            if (_title == value)
            {
                return;
            }

            _title = value;
            NotifyOfPropertyChange(nameof(Title));
        }
    }

    public IconTypes Icon
    {
        get => _icon;
        set
        {
            if (_icon == value)
            {
                return;
            }

            _icon = value;
            NotifyOfPropertyChange(nameof(Icon));
        }
    }

    public System.Windows.Input.ICommand ResetDefaultScreenCommand { get; }

    public void SendSelectionAnalytics(SelectionOrigin origin)
    {
        // Origins other than TilesGrid and NavigationBar send no event at all.
        switch (origin)
        {
            case SelectionOrigin.TilesGrid:
                _analytics.ButtonClicked(
                    "threat_protection_dashboard_v3",
                    "ad_and_tracker_blocker_row");
                break;
            case SelectionOrigin.NavigationBar:
                _analytics.ButtonClicked(
                    "threat_protection_dashboard_v3",
                    "ad_and_tracker_blocker_index");
                break;
        }
    }

    public void SendScreenShownAnalytics()
    {
        _analyticsSender.SendScreenShownAnalytics();
    }

    public ITab WithRedirect(string redirectUrl)
    {
        // Tokens are compared without regard to case; any string that matches neither token falls
        // back to the combined screen, so an earlier redirect's choice does not carry over.
        if (redirectUrl.EqualsIgnoringCase(ConstResources.AdBlockerUriToken))
        {
            _screenToLoadOnNavigation = _adBlockerViewModel;
        }
        else if (redirectUrl.EqualsIgnoringCase(ConstResources.TrackerBlockerUriToken))
        {
            _screenToLoadOnNavigation = _trackerBlockerViewModel;
        }
        else
        {
            _screenToLoadOnNavigation = _adAndTrackerBlockerViewModel;
        }

        _analyticsSender = _screenToLoadOnNavigation;

        // Returns this same instance so the redirect can be chained straight into tab handling.
        return this;
    }

    public async Task Load()
    {
        // Activates the chosen child without a cancellation token, unlike OnActivateAsync.
        await ActivateItemAsync(_screenToLoadOnNavigation);
    }

    public Task ResetDefaultScreen(CancellationToken cancellationToken)
    {
        // Only the fields change here; the child that is already active stays on screen until the
        // next Load or activation of this container.
        _screenToLoadOnNavigation = _adAndTrackerBlockerViewModel;
        _analyticsSender = _adAndTrackerBlockerViewModel;
        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The chosen child is activated before the base activation runs.
        await ActivateItemAsync(_screenToLoadOnNavigation, cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Always returns the text of the fixed title key, even if Title has been set to something
    /// else.
    /// </summary>
    public override string ToString() => ThreatProtectionTranslationKeys.AdAndTrackerBlockerTitle.GetEnumValue();
}
