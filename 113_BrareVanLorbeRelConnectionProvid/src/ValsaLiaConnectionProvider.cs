/*
 * Drives a VPN host connection through a state machine. The constructor subscribes to the host's
 * state, error and assigned-IP events. Connect moves from Init to Connecting and starts the host,
 * and after that each event handler pushes the matching ValsaLiaState through the base class's
 * ChangeState. State handlers come from the configuration, so host events and explicit calls share
 * one state sequence. On cancellation or an exception the host is stopped before the final state
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Configuration;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Exceptions;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia;

internal class
    ValsaLiaConnectionProvider : BaseConnectionProvider<ValsaLiaState>
{
    private readonly ILogger<ValsaLiaConnectionProvider> _logger;
    private readonly ValsaLiaProviderConfiguration _configuration;
    private readonly IVpnHost _vpnHost;

    /// <summary>
    /// The handler map is taken as-is from the configuration, so a state without an entry there has
    /// no registered handler.
    /// </summary>
    protected override IReadOnlyDictionary<ValsaLiaState, IStateHandlerConfiguration<ValsaLiaState, IConnectionProvider>> RegisteredStateHandlers
        => _configuration.RegisteredStateHandlers;

    public override Guid Id => _configuration.Id;
    /// <summary>
    /// Set before the AssignIp state change, so the property already holds the new value while that
    /// change runs.
    /// </summary>
    public AssignedIpInformation AssignedIp { get; private set; }

    public ValsaLiaConnectionProvider(
        ILogger<ValsaLiaConnectionProvider> logger,
        IServiceProvider serviceProvider,
        ValsaLiaProviderConfiguration configuration,
        IVpnHost vpnHost)
        : base(logger, serviceProvider)
    {
        _logger = logger;
        _configuration = configuration;
        _vpnHost = vpnHost;

        // Subscribed in the constructor so that no host event raised after Start is missed.
        _vpnHost.StateMessageReceived += HandleHostStateChange;
        _vpnHost.ErrorMessageReceived += HandleHostErrorMessage;
        _vpnHost.AssignedIpReceived += HandleAssignedIpReceived;
    }

    /// <summary>
    /// No mapping is done here; this relies on an implicit conversion from ValsaLiaState to
    /// ProviderState.
    /// </summary>
    protected override ProviderState TranslateToProviderState(ValsaLiaState state)
        => state;

    protected override async Task Connect(CancellationToken ct)
    {
        // Connect can only start from Init, so a repeated call after any state change throws
        // instead of restarting the host.
        if (State != ProviderState.Init)
        {
            throw new ValsaLiaException($"Invalid initial state: {State}");
        }

        await ChangeState(ValsaLiaState.Connecting).ConfigureAwait(false);

        try
        {
            await _vpnHost.Start(ct).ConfigureAwait(false);

            // Catches a cancellation that arrived while Start finished without throwing, so it
            // goes through the same cleanup below.
            ct.ThrowIfCancellationRequested();
        }
        catch (OperationCanceledException)
        {
            // Cancellation is swallowed: the host is stopped first, then the state is walked
            // through Disconnecting to Disconnected. Any other exception leaves Connect uncaught.
            _logger.LogInformation("Connection process cancelled. Cleaning up.");
            await _vpnHost.Stop().ConfigureAwait(false);
            await Disconnect().ConfigureAwait(false);
        }
    }

    protected override async Task OnException(Exception ex)
    {
        // Stops the host before reporting Failed, so Failed is set only after the host has been
        // told to stop.
        await _vpnHost.Stop().ConfigureAwait(false);

        await ChangeState(ValsaLiaState.Failed).ConfigureAwait(false);
    }

    private async void HandleAssignedIpReceived(object sender, EventArgs<AssignedIpInformation> e)
    {
        // These handlers are async void event callbacks, so exceptions are caught and logged here.
        // Uncaught, they would escape to the synchronization context rather than to the code that
        // raised the event.
        try
        {
            AssignedIp = e.Value;

            await ChangeState(ValsaLiaState.AssignIp, e.Value).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to change state to {state}", ValsaLiaState.AssignIp);
        }
    }

    private async void HandleHostErrorMessage(object sender, EventArgs<ValsaLiaError> e)
    {
        try
        {
            _logger.LogError("HandleHostErrorMessage {errorMessage}", e.Value.ToString());
            // The error value is passed along with the Failed state change.
            await ChangeState(ValsaLiaState.Failed, e.Value).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to change state to {state}", ValsaLiaState.Failed);
        }
    }

    private static ValsaLiaState ConvertToValsaLiaState(string hostState)
    {
        // Matching ignores case and surrounding whitespace, so " connected " becomes CONNECTED and
        // maps to Connected. Any other text maps to Unknown, and a null value throws, which the
        // caller's catch logs.
        hostState = hostState.Trim().ToUpperInvariant();

        var valsaLiaState = hostState switch
        {
            "CONNECTING" => ValsaLiaState.Connecting,
            "CONNECTED" => ValsaLiaState.Connected,
            "DISCONNECTING" => ValsaLiaState.Disconnecting,
            "DISCONNECTED" => ValsaLiaState.Disconnected,
            "ASSIGN_IP" => ValsaLiaState.AssignIp,
            _ => ValsaLiaState.Unknown
        };

        return valsaLiaState;
    }

    private async void HandleHostStateChange(object sender, EventArgs<string> e)
    {
        try
        {
            var state = ConvertToValsaLiaState(e.Value);
            // A repeated report of the current native state is dropped, so two CONNECTED messages
            // in a row cause only one state change.
            if (state == NativeState)
            {
                return;
            }

            await ChangeState(state).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unable to change state to {state}", ValsaLiaState.Failed);
        }
    }

    /// <summary>
    /// Sets both states in order itself rather than waiting for host events. Only the cancellation
    /// path in Connect calls this.
    /// </summary>
    private async Task Disconnect()
    {
        await ChangeState(ValsaLiaState.Disconnecting).ConfigureAwait(false);

        await ChangeState(ValsaLiaState.Disconnected).ConfigureAwait(false);
    }
}
