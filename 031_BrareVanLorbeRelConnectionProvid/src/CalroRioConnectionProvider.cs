/*
 * Runs a tunnel connection as a state machine whose states come from the connector's host events.
 * Connect must start from Init: it assigns a fixed address, calls the WinTun installer, fetches
 * credentials and passes a request built from configuration and feature flags to the connector.
 * The connector's state and error events only enqueue work on a sequential queue, so the resulting
 * state changes run one at a time in arrival order. A recorded fault reason turns a later reported
 * Disconnected into Failed, and entering Disconnected or Failed clears routes and the virtual
 * adapter. Disposal unsubscribes from the events, then disposes the queue and the base.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Connection.Contracts.Concurrency;
using BrareVan.LorbeRel.Connection.Contracts.Exceptions;
using BrareVan.LorbeRel.Connection.Contracts.Models;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Configuration;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;
using BrareVan.CalroRio;
using BrareVan.CalroRio.Models;
using BrareVan.CalroRio.State;

#pragma warning disable SA1003
namespace BrareVan.LorbeRel.Connection.Providers.CalroRio
#pragma warning restore SA1003
{
    internal class CalroRioConnectionProvider : BaseConnectionProvider<CalroRioState>
    {
        private readonly ILogger<CalroRioConnectionProvider> _logger;
        private readonly IOptions<global::LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig> _featureConfig;
        private readonly CalroRioProviderConfiguration _configuration;
        private readonly IWinTunInstaller _winTunInstaller;
        private readonly ICalroRioCredentialsProvider _credentialsProvider;
        private readonly ICalroRioConnector _connector;

        /// <summary>
        /// Serializes the handling of connector events so their state changes never overlap; its
        /// Enqueue returns false once it no longer accepts work.
        /// </summary>
        private readonly SequentialWorkQueue _hostEvents;
        /// <summary>
        /// Written by OnException and by queued error handling and read by queued state handling,
        /// which may run on different threads. Nothing in this class clears it, so once set every
        /// later Disconnected report maps to Failed.
        /// </summary>
        private volatile ConnectionException? _faultReason;

        private static LogLevel LogLevel => LogLevel.Information;

        protected override IReadOnlyDictionary<CalroRioState, IStateHandlerConfiguration<CalroRioState, IConnectionProvider>> RegisteredStateHandlers => _configuration.RegisteredStateHandlers;

        public override Guid Id => _configuration.Id;

        /// <summary>
        /// The same fixed IPv4 address, with IPv6None, is passed along with the AssignIp state on
        /// every connect.
        /// </summary>
        private readonly AssignedIpInformation _assignedIpInformation = new(IPAddress.Parse("10.3.0.2"), IPAddress.IPv6None);

        public CalroRioConnectionProvider(
            CalroRioProviderConfiguration configuration,
            ICalroRioConnector connector,
            IWinTunInstaller winTunInstaller,
            ICalroRioCredentialsProvider credentialsProvider,
            ILogger<CalroRioConnectionProvider> logger,
            IOptionsSnapshot<global::LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig> featureConfig,
            IServiceProvider serviceProvider)
            : base(logger, serviceProvider)
        {
            _logger = logger;
            _featureConfig = featureConfig;
            _configuration = configuration;
            _winTunInstaller = winTunInstaller;
            _credentialsProvider = credentialsProvider;
            _connector = connector;
            _hostEvents = new SequentialWorkQueue(logger);

            // These subscriptions last for the provider's lifetime and are removed in
            // DisposeAsyncCore.
            _connector.StateChanged += HandleHostStateChange;
            _connector.ErrorOccurred += HandleHostErrorMessage;
        }

        protected override ProviderState TranslateToProviderState(CalroRioState state)
        {
            // Relies on CalroRioState converting implicitly to ProviderState.
            return state;
        }

        protected override async Task Connect(CancellationToken ct)
        {
            // Any state other than Init throws, so a second Connect on the same provider fails.
            if (State != ProviderState.Init)
            {
                throw new CalroRioException($"Invalid initial state: {State}");
            }
            await ChangeState(CalroRioState.AssignIp, _assignedIpInformation).ConfigureAwait(false);
            _winTunInstaller.EnsureWinTunInstalled();

            // Cancellation is checked only here, before credentials are fetched; cancellation
            // after that point is handled by the registration at the end.
            if (ct.IsCancellationRequested)
            {
                await ChangeState(CalroRioState.Disconnected).ConfigureAwait(false);
                return;
            }

            CalroRioCredentials credentials = await _credentialsProvider.GetCredentials(ct).ConfigureAwait(false);

            WhisperConnectionRequest whisperConnectionRequest = new(
                _configuration.Config,
                credentials.UserName,
                credentials.Password,
                _configuration.InterfaceAddress.ToString(),
                _configuration.AdapterName,
                Array.ConvertAll(_configuration.DnsHosts, dns => dns.ToString()),
                LogLevel,
                _featureConfig.Value.IsCalroRioDefaultRouteNextHopOnLink,
                _featureConfig.Value.IsBlockingIpSettingFlowEnabled,
                _featureConfig.Value.IsDuplicateAddressDetectionDisabled);

            await _connector.Connect(whisperConnectionRequest).ConfigureAwait(false);

            // If ct is already cancelled when this runs, Register invokes CleanupConnection at
            // once on this thread. It still only queues the teardown.
            ct.Register(CleanupConnection);
        }

        protected override async Task OnException(Exception ex)
        {
            // Storing the reason before the transition means a later host Disconnected event maps
            // to Failed.
            _faultReason = AsConnectionException(ex, Id);
            await ChangeState(CalroRioState.Failed, _faultReason).ConfigureAwait(false);
        }

        protected override async Task OnBeforeEntry(ITransition<CalroRioState, IConnectionProvider> transition)
        {
            await base.OnBeforeEntry(transition).ConfigureAwait(false);

            // Runs after the base hook, so the routes and virtual adapter are cleared on every
            // entry into either terminal state, whatever caused it.
            if (transition.To == CalroRioState.Disconnected || transition.To == CalroRioState.Failed)
            {
                await _connector.ClearRoutesAndVnic().ConfigureAwait(false);
            }
        }

        private void Enqueue(Func<Task> stateChange, string description)
        {
            // Each item is wrapped in ExecuteStateChange, so an exception from one state change is
            // logged and does not reach the queue.
            if (!_hostEvents.Enqueue(() => ExecuteStateChange(stateChange, description)))
            {
                _logger.LogWarning("Dropped a host event ({description}). The provider is no longer accepting them.", description);
            }
        }

        private async Task ExecuteStateChange(Func<Task> stateChange, string description)
        {
            try
            {
                await stateChange().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unable to change state from {handler}", description);
            }
        }

        protected Task DrainHostEvents(CancellationToken ct = default)
        {
            return _hostEvents.Drain(ct);
        }

        private void CleanupConnection()
        {
            Enqueue(ProcessCleanupConnection, nameof(CleanupConnection));
        }

        private async Task ProcessCleanupConnection()
        {
            // Disconnecting is entered before the server disconnect. The host's later Disconnected
            // event then completes the transition through ProcessHostStateChange.
            await ChangeState(CalroRioState.Disconnecting).ConfigureAwait(false);
            _connector.DisconnectFromVpnServer();
        }

        private void HandleHostErrorMessage(object? sender, CalroRioErrorOccurredEventArgs e)
        {
            Enqueue(() => ProcessHostErrorMessage(e), nameof(HandleHostErrorMessage));
        }

        private async Task ProcessHostErrorMessage(CalroRioErrorOccurredEventArgs e)
        {
            _logger.LogError("HandleHostErrorMessage {errorMessage}", e.ToString());
            // Set before the transition so that, if the host then reports Disconnected,
            // ConvertToCalroRioState yields Failed rather than Disconnected.
            _faultReason = new CalroRioException(e.ErrorType, e.ErrorType.AsVpnErrorTypeString()) { ProviderId = Id }.WithCurrentStackTrace();

            await TryChangeState(CalroRioState.Failed, _faultReason, e).ConfigureAwait(false);
        }

        private CalroRioState ConvertToCalroRioState(WhisperState state)
        {
            switch (state)
            {
                case WhisperState.Disconnected:
                    // Example: an error event stores a fault and the host then reports
                    // Disconnected, so the result is Failed, not Disconnected.
                    return _faultReason is null ? CalroRioState.Disconnected : CalroRioState.Failed;
                case WhisperState.Connecting:
                    return CalroRioState.Connecting;
                case WhisperState.Connected:
                    return CalroRioState.Connected;
            }

            // Unlisted WhisperState values throw. Because this runs inside a queued item,
            // ExecuteStateChange logs the exception.
            throw new ArgumentOutOfRangeException(nameof(state), state, null);
        }

        private void HandleHostStateChange(object? sender, CalroRioStateChangedEventArgs e)
        {
            Enqueue(() => ProcessHostStateChange(e), nameof(HandleHostStateChange));
        }

        private async Task ProcessHostStateChange(CalroRioStateChangedEventArgs e)
        {
            CalroRioState native = ConvertToCalroRioState(e.State);

            // Skips reports that map to the current state. Example: after an error has already
            // entered Failed, a Disconnected report also maps to Failed and is ignored.
            if (native == NativeState)
            {
                return;
            }

            // The stored fault reason is passed only when the target is Failed.
            await TryChangeState(native, native == CalroRioState.Failed ? _faultReason : null).ConfigureAwait(false);
        }

        protected override async ValueTask DisposeAsyncCore()
        {
            // Unsubscribing before the queue is disposed stops new host events from being enqueued
            // during teardown.
            _connector.StateChanged -= HandleHostStateChange;
            _connector.ErrorOccurred -= HandleHostErrorMessage;

            await _hostEvents.DisposeAsync().ConfigureAwait(false);
            await base.DisposeAsyncCore().ConfigureAwait(false);
        }
    }
}
