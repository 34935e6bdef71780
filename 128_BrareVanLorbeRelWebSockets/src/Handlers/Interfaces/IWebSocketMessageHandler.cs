/*
 * Generic per-message handler contract, resolved and invoked by reflection from the event handler.
 */
using System.Threading.Tasks;
using Fleck;

namespace BrareVan.LorbeRel.WebSockets.Handlers.Interfaces;

internal interface IWebSocketMessageHandler<in T>
{ 
    Task Handle(IWebSocketConnection socket, T message);
}
