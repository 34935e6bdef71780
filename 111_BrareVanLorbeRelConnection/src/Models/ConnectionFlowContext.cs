/*
 * Groups one flow's connection attempts in a thread-safe queue, in enqueue order.
 */
using System;
using System.Collections.Concurrent;

namespace BrareVan.LorbeRel.Connection.Models;

internal class ConnectionFlowContext
{
    public Guid Id { get; init; }
    public bool FromNoNet { get; set; }
    public ConcurrentQueue<ConnectionContext> Connections { get; } = new();
}
