/*
 * Implements the uniffi StateObserver callbacks, logging each one with its connection ID and
 * raising StateChanged with the matching WhisperState. When Disconnected gets a timeout,
 * authorization or TLS reason, it first raises ErrorOccurred with that reason mapped to a
 * CalroRioErrorType. Subscribers therefore see the error before the Disconnected state. With no
 * subscribers, the null-conditional invokes do nothing beyond logging.
 */
using System;
using Microsoft.Extensions.Logging;
using uniffi.quench;

namespace BrareVan.CalroRio.State;

internal class CalroRioStateObserver : StateObserver
{
    private readonly ILogger<CalroRioStateObserver> _logger;

    public CalroRioStateObserver(ILogger<CalroRioStateObserver> logger)
    {
        _logger = logger;
    }

    public event EventHandler<CalroRioStateChangedEventArgs>? StateChanged;
    public event EventHandler<CalroRioErrorOccurredEventArgs>? ErrorOccurred;

    public void Connecting(uint connectionId)
    {
        _logger.LogInformation("Connecting: ID: {connectionId}", connectionId);

        StateChanged?.Invoke(this, new CalroRioStateChangedEventArgs(WhisperState.Connecting));
    }

    public void Connected(uint connectionId)
    {
        _logger.LogInformation("Connected: ID: {connectionId}", connectionId);

        StateChanged?.Invoke(this, new CalroRioStateChangedEventArgs(WhisperState.Connected));
    }

    public void Disconnected(uint connectionId, DisconnectReason reason)
    {
        _logger.LogInformation("Disconnected: reason: {reason}; ID: {connectionId}", reason.ToString(), connectionId);

        // Any other reason yields only the state change, with no error event.
        if (IsErrorReason(reason))
        {
            ErrorOccurred?.Invoke(
                this,
                new CalroRioErrorOccurredEventArgs(
                    reason.MapToDisconnectReasonErrorType(),
                    WhisperState.Disconnected));
        }

        StateChanged?.Invoke(this, new CalroRioStateChangedEventArgs(WhisperState.Disconnected));

    }

    /// <summary>
    /// These three reasons are exactly the ones MapToDisconnectReasonErrorType maps to a
    /// non-Unknown type, so the two must be changed together.
    /// </summary>
    private static bool IsErrorReason(DisconnectReason reason)
    {
        return reason
            is DisconnectReason.ConnectingTimeout
            or DisconnectReason.Unauthorized
            or DisconnectReason.TlsFailure;
    }
}
