/*
 * Flow-level result that holds the flow's connection contexts.
 */
using System;
using System.Linq;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;

public class ConnectionFlowContextResponse
{
    public Guid Id { get; set; }
    public bool FromNoNet { get; set; }
    public bool FromBrokenTunnel { get; set; }
    public ConnectionContextResponse[] Connections { get; set; } = [];

    /// <summary>
    /// True if any connection is established; an empty Connections array gives false.
    /// </summary>
    public bool WasConnectionEstablished() => Connections.Any(x => x.IsConnectionEstablished);
}
