using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>Counts the connections that reached Connected in the last three minutes, meshnet exit nodes apart.</summary>
internal class ConnectionSuccessCounter : IConnectionSuccessCounter, ILegacyEventHandler<VpnConnectionServiceStatusChanged>
{
    private static readonly TimeSpan Window = TimeSpan.FromMinutes(3);
    private readonly List<(DateTimeOffset At, bool Meshnet)> _successes = new();

    public Task Handle(VpnConnectionServiceStatusChanged notification, CancellationToken ct)
    {
        if (notification.State == VpnState.Connected)
        {
            lock (_successes)
            {
                _successes.RemoveAll(s => s.At < DateTimeOffset.UtcNow - Window);
                _successes.Add((notification.Timestamp, notification.ServerDescription.ServerConnectRelatedInfo.IsExitNode));
            }
        }

        return Task.CompletedTask;
    }

    public Task<int> ReturnSuccessConnectionCountIn3Minutes() => Task.FromResult(Count(meshnet: false));

    public Task<int> ReturnMeshnetSuccessConnectionCountIn3Minutes() => Task.FromResult(Count(meshnet: true));

    private int Count(bool meshnet)
    {
        var since = DateTimeOffset.UtcNow - Window;
        lock (_successes) return _successes.Count(s => s.Meshnet == meshnet && s.At >= since);
    }
}
