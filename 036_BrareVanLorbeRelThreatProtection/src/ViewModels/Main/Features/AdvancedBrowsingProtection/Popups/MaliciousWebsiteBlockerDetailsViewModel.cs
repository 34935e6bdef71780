/*
 * A Caliburn.Micro screen for a popup about one blocked referrer site, which copies the referrer's
 * detected trackers into a bindable collection. SetReferrer must run before any referrer command,
 * because those handlers read Referrer.Id. Each command comes from the factory. Allow, block and
 * per-tracker switches publish events fire-and-forget through the event facade; allow and block
 * also log a button click. Only the details toggle changes local state.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using RalsaFen.Controls.Collections;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AdvancedBrowsingProtection.Popups;

public class MaliciousWebsiteBlockerDetailsViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionAnalytics _analytics;

    private bool _showDetailsToggle;
    private Referrer _referrer;

    public ObservableRangeCollection<DetectedUrl> Trackers { get; } = new();

    public MaliciousWebsiteBlockerDetailsViewModel(
        ICommandFactory commandFactory,
        IEventFacade eventFacade,
        IThreatProtectionAnalytics analytics)
    {
        _eventFacade = eventFacade;
        _analytics = analytics;

        AllowReferrerCommand = commandFactory.Create("AllowReferrerCommand", AllowReferrer);
        BlockReferrerCommand = commandFactory.Create("BlockReferrerCommand", BlockReferrer);
        SwitchStateCommand = commandFactory.Create<DetectedUrl>("SwitchStateCommand", SwitchState);
        SwitchShowDetailsToggleCommand = commandFactory.Create("SwitchShowDetailsToggleCommand", SwitchShowDetailsToggle);
    }

    public IAsyncRelayCommand<DetectedUrl> SwitchStateCommand { get; }
    public IAsyncRelayCommand SwitchShowDetailsToggleCommand { get; }
    public IAsyncRelayCommand AllowReferrerCommand { get; }
    public IAsyncRelayCommand BlockReferrerCommand { get; }

    public bool ShowDetailsToggle
    {
        get => _showDetailsToggle;
        set
        {
            if (_showDetailsToggle == value)
            {
                return;
            }

            _showDetailsToggle = value;
            NotifyOfPropertyChange();
        }
    }

    public string ItemName => Referrer?.Name ?? string.Empty;

    public Referrer Referrer
    {
        get => _referrer;
        private set
        {
            // Setting an equal referrer returns early, so no change notifications are raised.
            if (Equals(_referrer, value))
            {
                return;
            }

            _referrer = value;
            // ItemName, IsBlocked and TrackersCount are computed from Referrer, so each needs its
            // own notification to refresh bindings.
            NotifyOfPropertyChange(nameof(ItemName));
            NotifyOfPropertyChange(nameof(IsBlocked));
            NotifyOfPropertyChange(nameof(TrackersCount));
            NotifyOfPropertyChange(nameof(Referrer));
        }
    }

    /// <summary>
    /// With no referrer set, the popup reports the site as blocked.
    /// </summary>
    public bool IsBlocked => Referrer?.IsBlocked ?? true;

    public int TrackersCount => Referrer?.DetectedTrackers.Count ?? 0;

    public void SetReferrer(Referrer referrer)
    {
        Referrer = referrer;
        // This runs even when the setter skipped an equal referrer, so the tracker list is always
        // refreshed. It reads the new referrer's trackers, so the argument must be non-null.
        Trackers.ReplaceRange(Referrer.DetectedTrackers);
    }

    private Task SwitchState(DetectedUrl url, CancellationToken ct)
    {
        if (url is not null)
        {
            // The url's current IsAllowlisted value is sent as it is. The url's flag is not
            // changed here, so any change must come back from the event's handler.
            _eventFacade.PublishAndForget(new MaliciousWebsiteReferrerUrlBlockedStatusChanged(Referrer.Id, url.Id, url.IsAllowlisted), ct);
        }

        return Task.CompletedTask;
    }

    private Task SwitchShowDetailsToggle(CancellationToken token)
    {
        // Each command run flips the toggle; the setter raises the change notification.
        ShowDetailsToggle = !ShowDetailsToggle;

        return Task.CompletedTask;
    }

    private Task AllowReferrer(CancellationToken ct)
    {
        _analytics.ButtonClicked("page_blocked_dialog_v3", "unblock_this_website");
        _eventFacade.PublishAndForget(new MaliciousWebsiteReferrerBlockedStatusChanged(Referrer.Id, false), ct);
        return Task.CompletedTask;
    }

    private Task BlockReferrer(CancellationToken ct)
    {
        _analytics.ButtonClicked("page_blocked_dialog_v3", "block_this_website");
        _eventFacade.PublishAndForget(new MaliciousWebsiteReferrerBlockedStatusChanged(Referrer.Id, true), ct);
        return Task.CompletedTask;
    }
}
