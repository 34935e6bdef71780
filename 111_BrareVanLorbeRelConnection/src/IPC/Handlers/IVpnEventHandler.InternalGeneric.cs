/*
 * Async handler for one VpnEvent type; contravariant, so base-type handlers accept derived events.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts.Communication;

namespace BrareVan.LorbeRel.Connection.IPC.Handlers;

internal interface IVpnEventHandler<in T> where T : VpnEvent
{
    Task Handle(T message);
}
