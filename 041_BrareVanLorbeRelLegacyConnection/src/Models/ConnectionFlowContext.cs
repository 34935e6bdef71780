/*
 * Groups the attempts of one flow in a thread-safe first-in first-out queue, with flags for how
 * the flow started.
 */
using System.Collections.Concurrent;

namespace BrareVan.LorbeRel.LegacyConnection.Models;

internal class ConnectionFlowContext
{
    public Guid Id { get; init; }

    public ConcurrentQueue<ConnectionContext> Connections { get; } = new();

    public bool FromNoNet { get; set; }

    public bool FromBrokenTunnel { get; set; }

    public bool IsNetworkReset { get; set; }
}
