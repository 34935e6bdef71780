/*
 * Contract for reacting once when a Fleck socket connection opens.
 */
using System.Threading.Tasks;
using Fleck;

namespace BrareVan.LorbeRel.WebSockets.Handlers.Interfaces;

internal interface IWebSocketConnectionHandler
{
    Task OnConnectionOpened(IWebSocketConnection socket);
}
