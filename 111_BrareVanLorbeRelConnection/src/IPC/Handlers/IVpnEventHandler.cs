/*
 * Handler contracts: a non-generic marker interface plus a generic one that is contravariant in
 * the VpnEvent type it handles.
 */
using BrareVan.LorbeRel.Connection.Contracts.Communication;

namespace BrareVan.LorbeRel.Connection.IPC.Handlers;

public interface IVpnEventHandler
{ }

public interface IVpnEventHandler<in T>
    : IVpnEventHandler where T : VpnEvent
{
    public Task Handle(T message);
}
