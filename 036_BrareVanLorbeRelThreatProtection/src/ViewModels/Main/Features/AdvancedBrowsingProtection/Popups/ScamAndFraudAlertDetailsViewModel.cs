/*
 * Details dialog for one scam-and-fraud alert referrer. A caller sets the Referrer, and the name
 * and blocked state are derived from it. The allow and block commands record a button click and
 * publish a status-change event with the referrer's id and the new blocked flag. The learn-more
 * command only publishes an event. None of the commands change Referrer itself, so the dialog
 * shows a new state only once a new Referrer is set.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AdvancedBrowsingProtection.Popups;

public class ScamAndFraudAlertDetailsViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionAnalytics _analytics;

    private Referrer? _referrer;

    public ScamAndFraudAlertDetailsViewModel(
        ICommandFactory commandFactory,
        IEventFacade eventFacade,
        IThreatProtectionAnalytics analytics)
    {
        _eventFacade = eventFacade;
        _analytics = analytics;

        AllowReferrerCommand = commandFactory.Create("AllowReferrerCommand", AllowReferrer);
        BlockReferrerCommand = commandFactory.Create("BlockReferrerCommand", BlockReferrer);
        LearnMoreCommand = commandFactory.Create("LearnMoreCommand", LearnMore);
    }

    public IAsyncRelayCommand AllowReferrerCommand { get; }
    public IAsyncRelayCommand BlockReferrerCommand { get; }

    public IAsyncRelayCommand LearnMoreCommand { get; }

    public Referrer? Referrer
    {
        get => _referrer;
        set
        {
            // Setting the same referrer again raises no notifications.
            if (Equals(_referrer, value))
            {
                return;
            }

            _referrer = value;
            // ItemName and IsBlocked read Referrer, so they are notified along with it.
            NotifyOfPropertyChange(nameof(ItemName));
            NotifyOfPropertyChange(nameof(IsBlocked));
            NotifyOfPropertyChange(nameof(Referrer));
        }
    }

    public string ItemName => Referrer?.Name ?? string.Empty;
    /// <summary>
    /// Without a referrer the dialog shows an empty name and reports the item as blocked.
    /// </summary>
    public bool IsBlocked => Referrer?.IsBlocked ?? true;

    public void SetReferrer(Referrer? referrer)
    {
        Referrer = referrer;
    }

    private Task LearnMore(CancellationToken ct)
    {
        // Unlike allow and block, this command records no button-click analytics.
        _eventFacade.PublishAndForget(new ScamAndFraudAlertLearnMoreClicked(), ct);

        return Task.CompletedTask;
    }

    private Task AllowReferrer(CancellationToken ct)
    {
        _analytics.ButtonClicked("scam_detected_dialog_v3", "disable_alert");
        // A Referrer must be set before this command runs, because the null-forgiving operator
        // adds no check. Here false asks for the referrer to be unblocked, logged as
        // "disable_alert".
        _eventFacade.PublishAndForget(new ScamAndFraudAlertReferrerBlockedStatusChanged(Referrer!.Id, false), ct);
        return Task.CompletedTask;
    }

    private Task BlockReferrer(CancellationToken ct)
    {
        _analytics.ButtonClicked("scam_detected_dialog_v3", "enable_alert");
        // Here true asks for the referrer to be blocked, logged as "enable_alert"; the same
        // Referrer precondition applies.
        _eventFacade.PublishAndForget(new ScamAndFraudAlertReferrerBlockedStatusChanged(Referrer!.Id, true), ct);
        return Task.CompletedTask;
    }
}

/// <summary>
/// Event with no data; publishing it is the whole signal that learn more was clicked.
/// </summary>
public record ScamAndFraudAlertLearnMoreClicked
    : IBaseEvent;
