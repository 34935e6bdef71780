// Stand-in for the vendor's native `quench` library (the CalroRio tunnel and its Windows virtual
// adapter) behind 011's ICalroRioConnector seam, used off Windows. It runs the tunnel's state
// machine: Connect goes Connecting -> Connected, a disconnect or a cleanup of a live tunnel goes to
// Disconnected. No adapter, route or traffic is touched.
// Compiled into BrareVan.CalroRio (011) as a linked file; AddCalroRio picks it when !OperatingSystem.IsWindows().
using System;
using System.Threading.Tasks;
using BrareVan.CalroRio.Models;
using BrareVan.CalroRio.State;

namespace BrareVan.CalroRio;

internal sealed class StandInCalroRioConnector : ICalroRioConnector
{
    private readonly object _lock = new();
    private WhisperState _state = WhisperState.Disconnected;

    public event EventHandler<CalroRioStateChangedEventArgs>? StateChanged;

    public event EventHandler<CalroRioErrorOccurredEventArgs>? ErrorOccurred;

    public Task Connect(WhisperConnectionRequest request)
    {
        if (string.IsNullOrEmpty(request.UserName) || string.IsNullOrEmpty(request.Password))
        {
            ErrorOccurred?.Invoke(this, new CalroRioErrorOccurredEventArgs(CalroRioErrorType.CredentialsInvalid, WhisperState.Disconnected));
            MoveTo(WhisperState.Disconnected);
            return Task.CompletedTask;
        }

        MoveTo(WhisperState.Connecting);
        MoveTo(WhisperState.Connected);
        return Task.CompletedTask;
    }

    public void DisconnectFromVpnServer() => MoveTo(WhisperState.Disconnected);

    public Task ClearRoutesAndVnic()
    {
        MoveTo(WhisperState.Disconnected);
        return Task.CompletedTask;
    }

    private void MoveTo(WhisperState state)
    {
        lock (_lock)
        {
            if (_state == state)
            {
                return;
            }

            _state = state;
        }

        StateChanged?.Invoke(this, new CalroRioStateChangedEventArgs(state));
    }
}
