/*
 * Drives an OpenVPN connection through the state machine inherited from BaseConnectionProvider,
 * with an IVpnHost doing the process work. Connect checks that the provider is in Init, moves it
 * to Connecting and starts the host. After that, progress arrives only through the three host
 * events subscribed in the constructor, and their handlers turn each event into a ChangeState
 * call. State strings are parsed into OpenVpnState values, error messages move the provider to
 * Failed, and an assigned address is stored before AssignIp is entered. The provider Id and the
 * state handler table both come straight from the configuration.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Configuration;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Exceptions;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn;

internal class OpenVpnConnectionProvider : BaseConnectionProvider<OpenVpnState>
{
    private readonly ILogger<OpenVpnConnectionProvider> _logger;
    private readonly OpenVpnProviderConfiguration _configuration;
    private readonly IVpnHost _vpnHost;

    /// <summary>
    /// Set only by HandleAssignedIpReceived, and written before the AssignIp state change, so it
    /// already holds the new address while that change runs.
    /// </summary>
    public AssignedIpInformation? AssignedIp { get; private set; }

    protected override IReadOnlyDictionary<OpenVpnState, IStateHandlerConfiguration<OpenVpnState, IConnectionProvider>> RegisteredStateHandlers
    {
        get
        {
            return _configuration.RegisteredStateHandlers;
        }
    }

    public override Guid Id
    {
        get
        {
            return _configuration.Id;
        }
    }

    public OpenVpnConnectionProvider(ILogger<OpenVpnConnectionProvider> logger, IServiceProvider serviceProvider, OpenVpnProviderConfiguration configuration, IVpnHost vpnHost)
        : base(logger, serviceProvider)
    {
        _logger = logger;
        _configuration = configuration;
        _vpnHost = vpnHost;
        // Subscribed here so that no host message raised after Start is missed; these handlers are
        // the only route by which the host moves the state past Connecting.
        _vpnHost.StateMessageReceived += HandleHostStateChange!;
        _vpnHost.ErrorMessageReceived += HandleHostErrorMessage!;
        _vpnHost.AssignedIpReceived += HandleAssignedIpReceived!;
    }

    protected override ProviderState TranslateToProviderState(OpenVpnState state)
    {
        // The native state is returned as the provider state unchanged, with no mapping table.
        return state;
    }

    protected override async Task Connect(CancellationToken ct)
    {
        // A connection can only begin from Init; any other state throws before the host is
        // touched.
        if (State != ProviderState.Init)
        {
            throw new OpenVpnException($"Invalid initial state: {State}");
        }

        await ChangeState(OpenVpnState.Connecting).ConfigureAwait(false);

        try
        {
            await _vpnHost.Start(ct).ConfigureAwait(false);
            // Start can return normally after the token fires, so this check sends that case into
            // the same cleanup path as a thrown cancellation.
            ct.ThrowIfCancellationRequested();
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation("Connection process cancelled. Cleaning up.");
            // The host is stopped first, then Disconnect walks the provider through Disconnecting
            // to Disconnected. Exceptions other than cancellation are not caught here and leave
            // the method.
            await _vpnHost.Stop().ConfigureAwait(false);
            await Disconnect().ConfigureAwait(false);
        }
    }

    protected override async Task OnException(Exception ex)
    {
        // The host is stopped before the state is marked Failed.
        await _vpnHost.Stop().ConfigureAwait(false);
        await ChangeState(OpenVpnState.Failed).ConfigureAwait(false);
    }

    private async void HandleAssignedIpReceived(object sender, EventArgs<AssignedIpInformation> e)
    {
        // These handlers are async void, so any exception from ChangeState is caught and logged
        // here rather than escaping the event.
        try
        {
            AssignedIp = e.Value;
            await ChangeState(OpenVpnState.AssignIp, e.Value).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unable to change state to {state}", OpenVpnState.AssignIp);
        }
    }

    private async void HandleHostErrorMessage(object sender, EventArgs<OpenVpnError> e)
    {
        try
        {
            _logger.LogError(e.Value.ToString());
            await ChangeState(OpenVpnState.Failed, e.Value).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unable to change state to {state}", OpenVpnState.Failed);
        }
    }

    private OpenVpnState ConvertToOpenVpnState(string hostState)
    {
        // Trimming and upper-casing make matching tolerant, so " connected\n" becomes "CONNECTED"
        // and maps to Connected.
        hostState = hostState.Trim().ToUpperInvariant();
        switch (hostState)
        {
            case "WAIT":
                return OpenVpnState.Waiting;
            case "AUTH":
                return OpenVpnState.Authenticated;
            case "GET_CONFIG":
                return OpenVpnState.GetConfig;
            case "ASSIGN_IP":
                return OpenVpnState.AssignIp;
            case "CONNECTING":
                return OpenVpnState.Connecting;
            case "CONNECTED":
                return OpenVpnState.Connected;
            case "DISCONNECTED":
                return OpenVpnState.Disconnected;
            case "EXITING":
                // The host's EXITING is treated as Disconnecting.
                return OpenVpnState.Disconnecting;
            case "RECONNECTING":
                return OpenVpnState.Reconnecting;
            default:
                _logger.LogError("Failed to parse state from string: {state}", hostState);
                // An unrecognised string is logged and yields Unknown, which the caller still
                // passes to ChangeState unless Unknown is already the current state.
                return OpenVpnState.Unknown;
        }
    }

    private async void HandleHostStateChange(object sender, EventArgs<string> e)
    {
        try
        {
            var state = ConvertToOpenVpnState(e.Value);

            // A repeated host report of the current native state is dropped, so the same state is
            // not entered twice in a row.
            if (state == NativeState)
            {
                return;
            }

            await ChangeState(state).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unable to change state to {state}", OpenVpnState.Failed);
        }
    }

    private async Task Disconnect()
    {
        // Disconnecting is always entered before Disconnected, so handlers for both states run in
        // that order.
        await ChangeState(OpenVpnState.Disconnecting).ConfigureAwait(false);
        await ChangeState(OpenVpnState.Disconnected).ConfigureAwait(false);
    }
}
