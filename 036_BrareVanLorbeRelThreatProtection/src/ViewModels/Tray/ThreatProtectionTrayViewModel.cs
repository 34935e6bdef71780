/*
 * Drives the threat protection panel in the tray, with one slider for each of three features
 * (anti-malware, advanced browsing protection, ad and tracker blocker). The logged-in sliders hand
 * their change to the shared state machine, while the logged-out sliders only bring up the main
 * shell window and close the tray. Two pieces of state come from outside. Availability is
 * re-queried on activation and whenever a ThreatProtectionAvailabilityChanged message arrives.
 * Login state is pushed in through a SecurityContextChanged subscription that opens in the
 * constructor and closes in Dispose. Every slider action is also reported to analytics under the
 * "tray" screen name.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.Security.Contracts.UserSession.Context;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AntiMalware;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Tray
{
    /// <summary>
    /// Implements both an in-process event handler interface and MediatR's INotificationHandler for
    /// the same availability message. The Handle method below has MediatR's (message,
    /// CancellationToken) signature.
    /// </summary>
    internal class ThreatProtectionTrayViewModel
        : Screen,
            IEventHandler<ThreatProtectionAvailabilityChanged>,
            INotificationHandler<ThreatProtectionAvailabilityChanged>,
            IActivateAware,
            IDisposable
    {
        /// <summary>
        /// The state machine is public, so the view can read the three feature states from it
        /// directly. The toggles below both read and change it.
        /// </summary>
        public IThreatProtectionStateMachine StateMachine { get; }
        public IAsyncRelayCommand AntiMalwareToggleCommand { get; }
        public IAsyncRelayCommand AdvancedBrowsingProtectionToggleCommand { get; }
        public IAsyncRelayCommand AdsAndTrackerBlockerToggleCommand { get; }
        public IAsyncRelayCommand LoggedOutAntiMalwareToggleCommand { get; }
        public IAsyncRelayCommand LoggedOutAdvancedBrowsingProtectionToggleCommand { get; }
        public IAsyncRelayCommand LoggedOutAdsAndTrackerBlockerToggleCommand { get; }

        private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
        private readonly IEventTarget _events;
        private readonly IThreatProtectionAnalytics _analytics;
        private readonly IShellEventFacade _shellEventFacade;
        private readonly IAppSettings _settings;
        /// <summary>
        /// Backing fields for the bindable flags below. Each setter raises change notification only
        /// when the value actually changes.
        /// </summary>
        private bool _available;
        private bool _isUserLoggedIn;
        /// <summary>
        /// The four per-feature logged-out flags are plain bindable flags. In this class only the
        /// three slider handlers write them, and they only ever clear them to false.
        /// </summary>
        private bool _fileProtectionLoggedOut;
        private bool _antiMalwareLoggedOut;
        private bool _advancedBrowsingProtectionLoggedOut;
        private bool _adAndTrackerBlockerLoggedOut;

        public ThreatProtectionTrayViewModel(
            IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck,
            IEventTarget events,
            IThreatProtectionStateMachine stateMachine,
            ICommandFactory commandFactory,
            IThreatProtectionAnalytics analytics,
            IShellEventFacade shellEventFacade,
            IAppSettings settings)
        {
            _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
            _events = events;
            // The subscription starts in the constructor, before any activation, so login changes
            // are tracked for the whole lifetime of the object. Dispose removes the same method
            // group, which is what makes the unsubscribe match this subscribe.
            _events.Subscribe<SecurityContextChanged>(OnSecurityContextChanged);
            StateMachine = stateMachine;
            _analytics = analytics;
            _shellEventFacade = shellEventFacade;
            _settings = settings;

            AntiMalwareToggleCommand = commandFactory.Create("AntiMalwareToggleCommand", ToggleAntiMalware);
            AdvancedBrowsingProtectionToggleCommand = commandFactory.Create("AdvancedBrowsingProtectionToggleCommand", ToggleAdvancedBrowsingProtection);
            AdsAndTrackerBlockerToggleCommand = commandFactory.Create("AdsAndTrackerBlockerToggleCommand", ToggleAdsAndTrackerBlocker);

            LoggedOutAntiMalwareToggleCommand = commandFactory.Create("LoggedOutAntiMalwareToggleCommand", ToggleAntiMalwareLoggedOut);
            LoggedOutAdvancedBrowsingProtectionToggleCommand = commandFactory.Create("LoggedOutAdvancedBrowsingProtectionToggleCommand", ToggleAdvancedBrowsingProtectionLoggedOut);
            LoggedOutAdsAndTrackerBlockerToggleCommand = commandFactory.Create("LoggedOutAdsAndTrackerBlockerToggleCommand", ToggleAdsAndTrackerBlockerLoggedOut);
        }

        /// <summary>
        /// Activates the screen first and then queries availability, so Available reflects the
        /// check made at activation time.
        /// </summary>
        public async Task OnActivate(CancellationToken ct)
        {
            await this.ActivateAsync();
            await UpdateThreatProtectionAvailability();
        }

        public bool Available
        {
            get => _available;
            set
            {
                if (_available == value)
                {
                    return;
                }

                _available = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsUserLoggedIn
        {
            get => _isUserLoggedIn;
            set
            {
                if (_isUserLoggedIn == value)
                {
                    return;
                }

                _isUserLoggedIn = value;
                NotifyOfPropertyChange();
            }
        }

        public bool FileProtectionLoggedOut
        {
            get => _fileProtectionLoggedOut;
            set
            {
                if (_fileProtectionLoggedOut == value)
                {
                    return;
                }

                _fileProtectionLoggedOut = value;
                NotifyOfPropertyChange();
            }
        }

        public bool AntiMalwareLoggedOut
        {
            get => _antiMalwareLoggedOut;
            set
            {
                if (_antiMalwareLoggedOut == value)
                {
                    return;
                }

                _antiMalwareLoggedOut = value;
                NotifyOfPropertyChange();
            }
        }

        public bool AdvancedBrowsingProtectionLoggedOut
        {
            get => _advancedBrowsingProtectionLoggedOut;
            set
            {
                if (_advancedBrowsingProtectionLoggedOut == value)
                {
                    return;
                }

                _advancedBrowsingProtectionLoggedOut = value;
                NotifyOfPropertyChange();
            }
        }

        public bool AdAndTrackerBlockerLoggedOut
        {
            get => _adAndTrackerBlockerLoggedOut;
            set
            {
                if (_adAndTrackerBlockerLoggedOut == value)
                {
                    return;
                }

                _adAndTrackerBlockerLoggedOut = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Returns silently in two cases: when onboarding has not been completed, and when the
        /// feature is Pending. A Pending state stops a second click from starting another change
        /// while one is still in flight, and in both cases no analytics are sent. Any state other
        /// than Disabled is reported as "turn_off". The actual action comes from
        /// FeatureToggleActionResolver applied to the same state, and it is marked as triggered
        /// from the tray by the UI.
        /// </summary>
        public async Task ToggleAntiMalware(CancellationToken token)
        {
            if (!_settings.Get<ThreatProtectionSettings>().OnboardingCompleted)
            {
                return;
            }

            if (StateMachine.AntiMalwareState == ThreatProtectionFeatureState.Pending)
            {
                return;
            }

            var analyticsEvent = StateMachine.AntiMalwareState == ThreatProtectionFeatureState.Disabled
                ? "anti_malware_turn_on"
                : "anti_malware_turn_off";
            SendAnalytics(analyticsEvent);

            var actionToExecute = FeatureToggleActionResolver.Resolve(StateMachine.AntiMalwareState);
            // This call is awaited, like the other two toggles, so the command completes after
            // the change does.
            await StateMachine.ExecuteStateChange(
                new AntiMalwareAction(),
                actionToExecute,
                triggeredFromTray: true,
                ThreatProtectionFeatureTrigger.UI);
        }

        /// <summary>
        /// Same guard order and flow as ToggleAntiMalware, applied to the advanced browsing
        /// protection state and action.
        /// </summary>
        public async Task ToggleAdvancedBrowsingProtection(CancellationToken token)
        {
            if (!_settings.Get<ThreatProtectionSettings>().OnboardingCompleted)
            {
                return;
            }

            if (StateMachine.AdvancedBrowsingProtectionState == ThreatProtectionFeatureState.Pending)
            {
                return;
            }

            var analyticsEvent = StateMachine.AdvancedBrowsingProtectionState == ThreatProtectionFeatureState.Disabled
                ? "advanced_browsing_protection_turn_on"
                : "advanced_browsing_protection_turn_off";
            SendAnalytics(analyticsEvent);

            var actionToExecute = FeatureToggleActionResolver.Resolve(StateMachine.AdvancedBrowsingProtectionState);
            await StateMachine.ExecuteStateChange(
                new AdvancedBrowsingProtectionAction(),
                actionToExecute,
                triggeredFromTray: true,
                ThreatProtectionFeatureTrigger.UI);
        }

        /// <summary>
        /// Same guard order and flow as ToggleAntiMalware, applied to the ad and tracker blocker
        /// state and action.
        /// </summary>
        public async Task ToggleAdsAndTrackerBlocker(CancellationToken token)
        {
            if (!_settings.Get<ThreatProtectionSettings>().OnboardingCompleted)
            {
                return;
            }

            if (StateMachine.AdAndTrackerBlockerState == ThreatProtectionFeatureState.Pending)
            {
                return;
            }

            var analyticsEvent = StateMachine.AdAndTrackerBlockerState == ThreatProtectionFeatureState.Disabled
                ? "ad_and_tracker_blocker_turn_on"
                : "ad_and_tracker_blocker_turn_off";
            SendAnalytics(analyticsEvent);

            var actionToExecute = FeatureToggleActionResolver.Resolve(StateMachine.AdAndTrackerBlockerState);
            await StateMachine.ExecuteStateChange(
                new AdAndTrackerBlockerAction(),
                actionToExecute,
                triggeredFromTray: true,
                ThreatProtectionFeatureTrigger.UI);
        }

        /// <summary>
        /// The logged-out flag is cleared before analytics are sent and before the shell is raised.
        /// The state machine is not touched on this path.
        /// </summary>
        public async Task ToggleAntiMalwareLoggedOut(CancellationToken token)
        {
            AntiMalwareLoggedOut = false;
            SendAnalytics("anti_malware_logged_out");
            await RaiseAppAndCloseTray();
        }

        public async Task ToggleAdvancedBrowsingProtectionLoggedOut(CancellationToken token)
        {
            AdvancedBrowsingProtectionLoggedOut = false;
            SendAnalytics("advanced_browsing_protection_logged_out");
            await RaiseAppAndCloseTray();
        }

        public async Task ToggleAdsAndTrackerBlockerLoggedOut(CancellationToken token)
        {
            AdAndTrackerBlockerLoggedOut = false;
            SendAnalytics("ad_and_tracker_blocker_logged_out");
            await RaiseAppAndCloseTray();
        }

        /// <summary>
        /// Ignores the message content and simply re-runs the availability query, so repeated
        /// messages only repeat the check.
        /// </summary>
        public async Task Handle(ThreatProtectionAvailabilityChanged message, CancellationToken cancellationToken)
        {
            await UpdateThreatProtectionAvailability();
        }

        /// <summary>
        /// The shell is shown first and the tray is closed only after that completes.
        /// ConfigureAwait(false) lets these continuations run off the captured context.
        /// </summary>
        private async Task RaiseAppAndCloseTray()
        {
            await _shellEventFacade.ShowShell().ConfigureAwait(false);
            await _shellEventFacade.CloseTray().ConfigureAwait(false);
        }

        /// <summary>
        /// Available is the inverse of the check, so a disabled or deprecated result gives false.
        /// Example: IsDisabledOrDeprecated returns true, so Available becomes false, and the setter
        /// notifies only if it was true before.
        /// </summary>
        private async Task UpdateThreatProtectionAvailability()
        {
            var disabledOrDeprecated = await _threatProtectionAvailabilityCheck.IsDisabledOrDeprecated();
            Available = !disabledOrDeprecated;
        }

        /// <summary>
        /// All tray sliders report as a slider click on the "tray" screen with no zone. Only the
        /// item name changes from one caller to another.
        /// </summary>
        private void SendAnalytics(string itemName)
        {
            _analytics.SliderClicked(
                screenName: "tray",
                itemName: itemName,
                zone: null);
        }

        /// <summary>
        /// Copies the login flag from the new security context. The work is synchronous, so it
        /// returns a task that has already completed.
        /// </summary>
        private Task OnSecurityContextChanged(SecurityContextChanged arg)
        {
            IsUserLoggedIn = arg.SecurityContext.User.IsLoggedIn;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only removes the security context subscription set up in the constructor. Nothing else
        /// is released here.
        /// </summary>
        public void Dispose()
        {
            _events.Unsubscribe<SecurityContextChanged>(OnSecurityContextChanged);
        }
    }
}
