/*
 * Event asking for network-connection polling, recording which NetworkPollingSource triggered it.
 */
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Authentication.Startup;

public sealed record InitiatePollingForNetworkConnection(NetworkPollingSource source)
    : IBaseEvent
{
    public NetworkPollingSource Source { get; } = source;
}
