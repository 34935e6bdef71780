/*
 * Backs the DNS filtering toggle. On activation it queries the current state into
 * IsCyberSecEnabled. When the toggle command runs, it logs and sends analytics that match that
 * state, then publishes a state-change request carrying it. The view model only requests the
 * change and never writes the setting itself.
 */
using BrareVan.UI.Commands;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Commands;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.CyberSec;
using LorbeRel.Core.Models.Notifications;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels;

public class DnsFilterViewModel : Screen
{
    /// <summary>
    /// Context tag attached to every analytics event this view model sends, so both on and off
    /// clicks are grouped under the same screen.
    /// </summary>
    private const string CONTEXT_EVENT_NAME = "advanced_browsing_protection_index";

    private readonly IEventSource _eventSource;
    private readonly IQuerySource _querySource;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<DnsFilterViewModel> _logger;
    private bool _isCyberSecEnabled;

    public bool IsCyberSecEnabled
    {
        get => _isCyberSecEnabled;
        set
        {
            // Equal values are skipped, so re-assigning the same state (for example, the
            // activation query returning what is already shown) raises no change notification.
            if (_isCyberSecEnabled == value) return;
            _isCyberSecEnabled = value;
            NotifyOfPropertyChange(nameof(IsCyberSecEnabled));
        }
    }

    public ICommand ToggleCyberSecCommand { get; }

    public DnsFilterViewModel(
        IEventSource eventSource,
        IQuerySource querySource,
        ICommandFactory commandFactory,
        IEventFacade eventFacade,
        ILogger<DnsFilterViewModel> logger)
    {
        _eventSource = eventSource;
        _querySource = querySource;
        _eventFacade = eventFacade;
        _logger = logger;

        ToggleCyberSecCommand = commandFactory
            .Create(nameof(ToggleCyberSecCommand), ToggleCyberSec);
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // Runs on each activation, so the toggle is re-synced to the queried state every time the
        // screen is shown, not only the first time.
        var cyberSecState = await _querySource.Query(new GetCyberSecState(), ct);
        IsCyberSecEnabled = cyberSecState;
    }

    /// <summary>
    /// Reads IsCyberSecEnabled rather than flipping it. The value at the moment the command runs is
    /// both what gets reported and what gets requested: true gives dns_filtering_on and a request
    /// to enable.
    /// </summary>
    private async Task ToggleCyberSec(CancellationToken ct)
    {
        if (IsCyberSecEnabled)
        {
            SendAnalytics("dns_filtering_on");
            _logger.LogUserJourneyEvent("DnsFilteringModeEnableClicked");
        }
        else
        {
            SendAnalytics("dns_filtering_off");
            _logger.LogUserJourneyEvent("DnsFilteringModeDisableClicked");
        }

        // No UI work follows the publish, so resuming off the original context after
        // ConfigureAwait(false) touches no bound property.
        await _eventSource.Publish(new CyberSecStateChangeRequested(IsCyberSecEnabled), ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Not awaited and given no cancellation token, so cancelling the toggle does not cancel the
    /// analytics event.
    /// </summary>
    private void SendAnalytics(string itemName)
    {
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Button, itemName, CONTEXT_EVENT_NAME),
            CancellationToken.None);
    }
}
