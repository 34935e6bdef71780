using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Services.CalroRio;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Services.Retry;

/// <summary>
/// Counts connections and server rotations of one retry flow and walks the protocol order that
/// GetNextProtocolInRetryFlow defines, skipping protocols the server or the connection lacks.
/// </summary>
internal abstract class BaseRetryProtocolStrategy : IConnectionRetryStrategy
{
    private readonly ILastPickedServersRepository _lastPickedServersRepository;
    private readonly ICalroRioTransportRotator _calroRioTransportRotator;
    protected readonly ILogger Logger;

    protected BaseRetryProtocolStrategy(
        ILastPickedServersRepository lastPickedServersRepository,
        ICalroRioTransportRotator calroRioTransportRotator,
        ILogger logger)
    {
        _lastPickedServersRepository = lastPickedServersRepository;
        _calroRioTransportRotator = calroRioTransportRotator;
        Logger = logger;
    }

    public int RotatedServerCount { get; private set; }

    public int ConnectionCount { get; private set; }

    public bool ConnectWithoutProtocolRotation { get; set; }

    protected abstract int MaxServerRotationCount { get; }

    public abstract bool SupportsStrategy(ConnectionRetryStrategy strategy);

    public virtual bool IsWithProtocolRotationStrategy() => true;

    /// <summary>The default order: CalroRio, ValsaLia, OpenVPN UDP, OpenVPN TCP, then no further protocol.</summary>
    protected virtual VpnProtocol? GetNextProtocolInRetryFlow(VpnProtocol previousProtocol) => previousProtocol switch
    {
        VpnProtocol.CalroRio => VpnProtocol.ValsaLia,
        VpnProtocol.ValsaLia => VpnProtocol.OpenVpnUdp,
        VpnProtocol.OpenVpnUdp or VpnProtocol.Udp => VpnProtocol.OpenVpnTcp,
        _ => null,
    };

    public virtual Task<VpnProtocol?> GetRetryProtocol(VpnProtocol? previousAttemptProtocol,
        VpnProtocol[]? serverSupportedProtocols, VpnProtocol[] connectionSupportedProtocols)
    {
        if (ConnectWithoutProtocolRotation || previousAttemptProtocol is not { } previous)
        {
            return Task.FromResult<VpnProtocol?>(null);
        }

        var next = Walk(previous, serverSupportedProtocols)
            .Where(p => IsSupported(connectionSupportedProtocols, p)).Select(p => (VpnProtocol?)p).FirstOrDefault();
        Logger.LogInformation("Retry protocol after {Previous}: {Next}", previous, next?.ToString() ?? "none");
        return Task.FromResult(next);
    }

    public virtual Task<VpnProtocol[]> GetRetrySequence(VpnProtocol? protocol, VpnProtocol[] serverSupportedProtocols,
        ServerGroup connectionServerGroup, bool subsequentAttempt = false)
    {
        if (protocol is not { } first)
        {
            return Task.FromResult(System.Array.Empty<VpnProtocol>());
        }

        if (ConnectWithoutProtocolRotation || !IsWithProtocolRotationStrategy())
        {
            return Task.FromResult(new[] { first });
        }

        // A subsequent attempt starts after the protocol that has just failed.
        var rest = Walk(first, serverSupportedProtocols);
        return Task.FromResult((subsequentAttempt ? rest : rest.Prepend(first)).ToArray());
    }

    public virtual async Task<ServerDescription?> GetRotatedServer(UiConnectParameters uiConnectParameters)
        => RotatedServerCount < MaxServerRotationCount
            ? await _lastPickedServersRepository.GetNextServer().ConfigureAwait(false)
            : null;

    public async Task<bool> IsServerRotationAvailable(bool subsequentRetryAttempt)
        => (subsequentRetryAttempt || ConnectionCount > 0)
           && RotatedServerCount < MaxServerRotationCount
           && await _lastPickedServersRepository.GetBackupServersCount().ConfigureAwait(false) > 0;

    public void ResetServerRotated() => RotatedServerCount = 0;

    public void IncreaseServerRotatedCount() => RotatedServerCount++;

    /// <summary>A new flow starts over from the default CalroRio transport as well.</summary>
    public void ResetConnectionCount()
    {
        ConnectionCount = 0;
        _calroRioTransportRotator.ResetTransportToDefault();
    }

    public void IncreaseConnectionCount() => ConnectionCount++;

    protected void SetServerRotatedCount(int count) => RotatedServerCount = count;

    /// <summary>The protocols after <paramref name="previous"/> in the flow that the server supports; each at most once.</summary>
    private IEnumerable<VpnProtocol> Walk(VpnProtocol previous, VpnProtocol[]? serverSupportedProtocols)
    {
        var seen = new HashSet<VpnProtocol> { previous };
        for (var next = GetNextProtocolInRetryFlow(previous); next is { } p && seen.Add(p); next = GetNextProtocolInRetryFlow(p))
        {
            if (IsSupported(serverSupportedProtocols, p))
            {
                yield return p;
            }
        }
    }

    /// <summary>No list means no restriction.</summary>
    private static bool IsSupported(VpnProtocol[]? protocols, VpnProtocol protocol)
        => protocols is null || protocols.Length == 0 || protocols.Contains(protocol);
}
