/*
 * Drives the monitor status banner. Content comes from the banner content resolver, which is
 * called again when a MonitorDataUpdated message reaches Handle and when the UI language changes.
 * PrimaryCommand acts on the current content by refreshing data, enabling monitoring followed by
 * retried refreshes, or opening the content URL. SecondaryCommand opens the footer URL when there
 * is one. The language-change handler subscribed in the constructor is removed only in Dispose.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using Polly;
using Polly.Retry;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.ViewModels
{
    internal class MonitorStatusBannerViewModel : PropertyChangedBase, IUiEventHandler<MonitorDataUpdated>, IDisposable
    {
        private readonly IMonitorBannerContentResolver _bannerContentResolver;
        private readonly ILocalizedUrlWithTrustPassLauncher _urlLauncher;
        private readonly ITranslationProvider _translationProvider;
        private readonly IMonitorManager _monitorManager;
        private readonly IMonitorRefreshScheduler _refreshScheduler;
        private readonly IBridaLiaAnalytics _analytics;
        private readonly ILogger<MonitorStatusBannerViewModel> _logger;
        /// <summary>
        /// Repeats a refresh while the refreshed data still reports monitoring as disabled; its
        /// policy is set in the constructor.
        /// </summary>
        private readonly ResiliencePipeline<bool?> _enableRefreshRetryPipeline;
        private MonitorBannerContent _content;
        private bool _isBusy;

        public MonitorStatusBannerViewModel(
            IMonitorBannerContentResolver bannerContentResolver,
            ILocalizedUrlWithTrustPassLauncher urlLauncher,
            ITranslationProvider translationProvider,
            IMonitorManager monitorManager,
            IMonitorRefreshScheduler refreshScheduler,
            IBridaLiaAnalytics analytics,
            ILogger<MonitorStatusBannerViewModel> logger,
            ICommandFactory commandFactory,
            TimeProvider timeProvider)
        {
            _bannerContentResolver = bannerContentResolver;
            _urlLauncher = urlLauncher;
            _translationProvider = translationProvider;
            _monitorManager = monitorManager;
            _refreshScheduler = refreshScheduler;
            _analytics = analytics;
            _logger = logger;
            // Only a result of exactly false is retried, and true or null end the loop at once. Up
            // to five retries follow the first attempt, so there are at most six refreshes, with
            // exponential delays starting at one second plus jitter. The waits are measured by the
            // injected TimeProvider.
            _enableRefreshRetryPipeline = new ResiliencePipelineBuilder<bool?> { TimeProvider = timeProvider }
                .AddRetry(new RetryStrategyOptions<bool?>
                {
                    ShouldHandle = new PredicateBuilder<bool?>().HandleResult(enabled => enabled == false),
                    BackoffType = DelayBackoffType.Exponential,
                    Delay = TimeSpan.FromSeconds(1),
                    MaxRetryAttempts = 5,
                    UseJitter = true,
                })
                .Build();

            // Content is resolved before PrimaryCommand is created because the can-execute
            // delegate reads Content.State. The primary action is disabled while the state is
            // Loading.
            Content = _bannerContentResolver.Resolve();
            PrimaryCommand = commandFactory.Create(
                nameof(OnPrimaryAction),
                OnPrimaryAction,
                () => Content.State != MonitorStateKind.Loading);
            SecondaryCommand = commandFactory.Create(nameof(OnSecondaryAction), OnSecondaryAction);

            // This subscription comes last, after Content and both commands exist. Dispose removes
            // this same handler.
            _translationProvider.ExecuteOnLanguageChanged(OnLanguageChanged);
        }

        public MonitorBannerContent Content
        {
            get => _content;
            private set
            {
                // No notification is raised when the newly resolved content compares equal to the
                // current one.
                if (_content == value)
                {
                    return;
                }

                _content = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            private set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                NotifyOfPropertyChange();
            }
        }

        public IAsyncRelayCommand PrimaryCommand { get; }
        public IAsyncRelayCommand SecondaryCommand { get; }

        public Task Handle(MonitorDataUpdated message, CancellationToken cancellationToken)
        {
            // The error flag is captured before Content is replaced, so the "couldn't load data"
            // screen event fires only on a transition into Error. Loading then Error sends it
            // once, and two Error updates in a row do not send it again.
            var wasErrorState = HasError();
            Content = _bannerContentResolver.Resolve();
            // Makes bindings query the Loading-based can-execute again, now that Content may be in
            // a different state.
            PrimaryCommand.NotifyCanExecuteChanged();

            if (!wasErrorState && HasError())
            {
                _analytics.TabOrScreenShown("monitor_dashboard", "monitor_couldnt_load_data", null);
            }

            return Task.CompletedTask;
        }

        private bool HasError()
        {
            return Content?.State == MonitorStateKind.Error;
        }

        private void OnLanguageChanged(object? sender, EventArgs e)
        {
            // Resolves Content again after a language change. Unlike Handle, it does not raise
            // PrimaryCommand's can-execute notification.
            Content = _bannerContentResolver.Resolve();
        }

        private async Task OnPrimaryAction(CancellationToken cancellationToken)
        {
            // The action works on a snapshot, so a Content change during the awaits below does not
            // switch which branch finishes.
            var content = Content;

            // With neither an action nor a URL there is nothing to do, and IsBusy is left
            // untouched.
            if (content is { Action: MonitorBannerAction.None, Url: null })
            {
                return;
            }

            IsBusy = true;

            try
            {
                // Refetch sends only the try-again analytics event and refreshes. It returns
                // before PublishPrimaryTrackingEvents, so no user-journey log is written for it.
                if (content.Action == MonitorBannerAction.Refetch)
                {
                    _analytics.ButtonClicked("monitor_couldnt_load_data", "try_again", null);
                    await _refreshScheduler.RefreshNow().ConfigureAwait(false);
                    return;
                }

                // Tracking runs before EnableMonitoring or the URL launch, so the click is
                // recorded even if those steps fail.
                PublishPrimaryTrackingEvents(content);

                if (content.Action == MonitorBannerAction.EnableMonitoring)
                {
                    await EnableMonitoring(cancellationToken);
                    return;
                }

                // Any other action, including None with a URL present, opens the content URL. The
                // null-forgiving operator relies on such content carrying a URL.
                await _urlLauncher.OpenLocalizedUrlWithTrustPass(content.Url!);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task OnSecondaryAction(CancellationToken cancellationToken)
        {
            // Without a footer URL the click does nothing, not even send analytics. This command
            // never sets IsBusy.
            var url = Content.FooterUrl;

            if (url is not null)
            {
                _analytics.ButtonClicked("monitor_couldnt_load_data", "visit_support_center", null);
                await _urlLauncher.OpenUrlWithTrustPass(url);
            }
        }

        /// <summary>
        /// Enabling has two steps. If TryEnableFeature fails, an error is logged and no refresh
        /// runs. If it succeeds, refreshes repeat through the retry pipeline until the current data
        /// stops reporting EffectiveIsEnabled as false.
        /// </summary>
        private async Task EnableMonitoring(CancellationToken cancellationToken)
        {
            if (!await _monitorManager.TryEnableFeature().ConfigureAwait(false))
            {
                _logger.LogError("Failed to enable Monitor");
                return;
            }

            var enabled = await _enableRefreshRetryPipeline.ExecuteAsync<bool?>(
                async _ =>
                {
                    await _refreshScheduler.RefreshNow().ConfigureAwait(false);
                    // EffectiveIsEnabled is read after each refresh. A null value stops the
                    // retries and also skips the warning below, because only false is retried and
                    // checked.
                    return _monitorManager.CurrentData.EffectiveIsEnabled;
                },
                cancellationToken
            ).ConfigureAwait(false);

            // This is reached when TryEnableFeature succeeded but the data after the last of up to
            // six refreshes still reports monitoring off. The outcome is only logged.
            if (enabled == false)
            {
                _logger.LogWarning("Monitor is still disabled on Core API side after the retry flow");
            }
        }

        /// <summary>
        /// The EnableMonitoring action takes precedence over the state, and otherwise the state
        /// chooses the events. The three alert states share one journey event and differ only in
        /// the analytics detail; for example, CombinedAlert sends transfer_and_dwm_alert.
        /// NotSubscribed also writes an information log, and unlisted states fall back to the
        /// turn-on dwm event.
        /// </summary>
        private void PublishPrimaryTrackingEvents(MonitorBannerContent content)
        {
            if (content.Action == MonitorBannerAction.EnableMonitoring)
            {
                _logger.LogUserJourneyEvent("EnableDarkWebMonitorClicked");
                _analytics.ButtonClicked("monitor_dashboard", "monitor_turn_on", "dwm");
                return;
            }

            switch (content.State)
            {
                case MonitorStateKind.DarkWebAlert:
                    _logger.LogUserJourneyEvent("MonitorReviewAndResolveButtonClicked");
                    _analytics.ButtonClicked("monitor_dashboard", "monitor_review_and_resolve", "dwm_alert");
                    break;
                case MonitorStateKind.TransactionAlert:
                    _logger.LogUserJourneyEvent("MonitorReviewAndResolveButtonClicked");
                    _analytics.ButtonClicked("monitor_dashboard", "monitor_review_and_resolve", "transfer_alert");
                    break;
                case MonitorStateKind.CombinedAlert:
                    _logger.LogUserJourneyEvent("MonitorReviewAndResolveButtonClicked");
                    _analytics.ButtonClicked("monitor_dashboard", "monitor_review_and_resolve", "transfer_and_dwm_alert");
                    break;
                case MonitorStateKind.NotSubscribed:
                    _logger.LogInformation("Monitor activation blocked. Reason: user does not have subscription");
                    _logger.LogUserJourneyEvent("SelectPlanClicked");
                    _analytics.ButtonClicked("monitor_dashboard", "monitor_turn_on", "dwm");
                    break;
                case MonitorStateKind.TransactionMonitoringOff:
                    _logger.LogUserJourneyEvent("MonitorAddEmailsButtonClicked");
                    _analytics.ButtonClicked("monitor_dashboard", "monitor_turn_on", "transaction_monitoring");
                    break;
                case MonitorStateKind.Clean:
                    _logger.LogUserJourneyEvent("MonitorAddEmailsButtonClicked");
                    _analytics.ButtonClicked("monitor_dashboard", "monitor_add_assets", null);
                    break;
                default:
                    _logger.LogUserJourneyEvent("MonitorAddEmailsButtonClicked");
                    _analytics.ButtonClicked("monitor_dashboard", "monitor_turn_on", "dwm");
                    break;
            }
        }

        /// <summary>
        /// Removes the handler added in the constructor, passing the same method so the subscribe
        /// and unsubscribe calls match.
        /// </summary>
        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(OnLanguageChanged);
        }
    }
}
