/*
 * Tracks whether the VPN is connecting or disconnecting so the HTTP gates can hold or reclassify
 * requests. Each status notification sets IsChanging from the new state, latches WasChanging to
 * true when a change starts, and restarts a 30-second timer whose expiry clears both flags.
 */
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Models.Vpn;
using System;
using BrareVan.LorbeRel.Common.Concurrency;

namespace BrareVan.LorbeRel.Security.Connection.Vpn;

public class VpnConnectionState(ILogger<VpnConnectionState> logger)
    : ILegacyEventHandler<VpnConnectionServiceStatusChanged>
        , IVpnConnectionState,
        IDisposable
{
    /// <summary>
    /// Static, so one lock serialises notifications across every instance of this class.
    /// </summary>
    private static readonly AsyncLock _lock = new();
    private static readonly TimeSpan _timeout = TimeSpan.FromSeconds(30);
    private CancellationTokenSource? _timeoutCts;

    public bool IsChanging { get; private set; } = false;
    public bool WasChanging { get; private set; } = false;

    public async Task Handle(VpnConnectionServiceStatusChanged notification, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            IsChanging = IsStateChanging(notification.State);
            if (IsChanging)
            {
                WasChanging = true;
                logger.LogDebug("VPN state changing, disallowing HTTP");
            }
            else
            {
                logger.LogDebug("VPN state not changing, allowing HTTP");
            }

            // Disposing the previous source stops its timer, so only the latest notification's
            // timeout can clear the flags. Example: Connecting at 0s and Connected at 5s leave
            // WasChanging true until about 35s.
            _timeoutCts?.Dispose();
            _timeoutCts = new CancellationTokenSource(_timeout);
            _timeoutCts.Token.Register(
                () =>
                {
                    IsChanging = false;
                    WasChanging = false;
                    logger.LogDebug("ResetProtocolAndRetryStrategyState state");
                },
                useSynchronizationContext: false);
        }

    }

    /// <summary>
    /// Only Connecting and Disconnecting count as changing.
    /// </summary>
    private static bool IsStateChanging(VpnState state)
    {
        return state switch
        {
            VpnState.Disconnecting => true,
            VpnState.Connecting => true,
            _ => false
        };
    }

    public void Dispose()
    {
        _timeoutCts?.Dispose();
    }
}
