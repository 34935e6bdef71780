/*
 * Immutable request records: ConnectionRequest holds an ordered sequence of ConnectionInfo
 * endpoints plus the ConnectEndlessly flag.
 */
using System.Net;

namespace BrareVan.LorbeRel.Connection;

internal record ConnectionRequest
{
    public required ConnectionInfo[] Sequence { get; init; } = null!;

    public required bool ConnectEndlessly { get; init; }
}

internal record ConnectionInfo
{
    public required IPAddress IPAddress { get; init; } = null!;

    public required ushort Port { get; init; }

    public required string Hostname { get; init; } = null!;
}
