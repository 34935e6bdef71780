/*
 * Conducts the two tabs of the advanced browsing protection table, detected threats and trusted
 * domains, with one active at a time. A change to SelectedIndex runs HandleTabChange, which sends
 * tab analytics and activates the matching view. It then either starts the detected threats timer,
 * or stops that timer and refreshes the trusted domains list. Initialization makes detected
 * threats the default tab, and ParentWindowDisabled lets the owner stop the timer.
 */
using Caliburn.Micro;
using RalsaFen.Controls.Controls.Tab;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.SystemHelpers;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using global::LorbeRel.Core.Enums;
using global::LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Features.AdvancedBrowsingProtection;

public class TabTableViewModel : Conductor<Screen>.Collection.OneActive
{
    /// <summary>
    /// This must match detected threats' position in Items. OnInitializeAsync adds it first, so it
    /// sits at 0. Reordering that AddRange would make HandleTabChange treat the wrong tab as
    /// detected threats.
    /// </summary>
    private const int DetectedThreatsTabIndex = 0;

    private readonly DetectedThreatsViewModel _detectedThreatsView;
    private readonly TrustedDomainsViewModel _trustedDomainsView;

    private readonly IEventFacade _eventFacade;
    private readonly ILogger<TabTableViewModel> _logger;

    private int _selectedIndex;

    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            if (_selectedIndex == value)
            {
                return;
            }

            _selectedIndex = value;

            OnSelectedIndexChanged();

            NotifyOfPropertyChange();
        }
    }

    public TabTableViewModel(
        IEventFacade eventFacade,
        TrustedDomainsViewModel trustedDomainsView,
        DetectedThreatsViewModel detectedThreatsView,
        ILogger<TabTableViewModel> logger)
    {
        _eventFacade = eventFacade;
        _trustedDomainsView = trustedDomainsView;
        _detectedThreatsView = detectedThreatsView;

        _logger = logger;

        // ConductWith ties each child's activation, deactivation and closing to this conductor.
        _trustedDomainsView.ConductWith(this);
        _detectedThreatsView.ConductWith(this);
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        Items.AddRange(
        [
            _detectedThreatsView,
            _trustedDomainsView,
        ]);

        await SetDefaultTabSelectedIndex();

        await base.OnInitializeAsync(cancellationToken);
    }

    /// <summary>
    /// Logs a user journey event only when UserInteractionChecker reports a UI click. SelectedIndex
    /// is mapped back to a view through Items.IndexOf, and an index that matches neither view logs
    /// nothing.
    /// </summary>
    public void HandleUJEvents()
    {
        if (!UserInteractionChecker.IsUiClick(nameof(SetDefaultTabSelectedIndex)))
        {
            return;
        }

        if (Items.IndexOf(_detectedThreatsView) == SelectedIndex)
        {
            _logger.LogUserJourneyEvent(ApplicationEvent.DetectedThreatsReferrersTabClicked);
        }
        else if (Items.IndexOf(_trustedDomainsView) == SelectedIndex)
        {
            _logger.LogUserJourneyEvent(ApplicationEvent.TrustedDomainsReferrersTabClicked);
        }
    }

    public void ParentWindowDisabled()
    {
        _detectedThreatsView.StopTimer();
    }

    /// <summary>
    /// SelectedIndex starts at 0, and detected threats is at index 0. On the first call the
    /// setter's guard therefore returns early and HandleTabChange does not run. The explicit
    /// activation, timer start and notification cover that case.
    /// </summary>
    public async Task SetDefaultTabSelectedIndex()
    {
        SelectedIndex = Items.IndexOf(_detectedThreatsView);

        await ActivateItemAsync(_detectedThreatsView);
        _detectedThreatsView.StartTimer();

        NotifyOfPropertyChange(nameof(SelectedIndex));
    }

    /// <summary>
    /// Any index other than 0 is treated as the trusted domains tab.
    /// </summary>
    private async Task HandleTabChange()
    {
        if (SelectedIndex == DetectedThreatsTabIndex)
        {
            SendAnalytics("detected_threats_tab");
            await ActivateItemAsync(_detectedThreatsView);
            _detectedThreatsView.StartTimer();
        }
        else
        {
            SendAnalytics("trusted_domains_tab");
            // The timer is stopped before switching, so it does not keep running while trusted
            // domains is shown. The list refresh is awaited only after activation.
            _detectedThreatsView.StopTimer();
            await ActivateItemAsync(_trustedDomainsView);
            await _trustedDomainsView.UpdateWebsitesAsync();
        }
    }

    /// <summary>
    /// This method is async void because the synchronous setter calls it. Without the catch, an
    /// exception would not reach the setter's caller. Only the exception message is logged.
    /// </summary>
    private async void OnSelectedIndexChanged()
    {
        try
        {
            await HandleTabChange();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex.Message);
        }
    }

    private void SendAnalytics(string itemName)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.TAB, itemName, "advanced_browsing_protection_index"));
    }
}
