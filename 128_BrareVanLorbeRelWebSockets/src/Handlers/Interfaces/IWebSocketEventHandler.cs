/*
 * Contract for processing each raw text message received on a socket.
 */
using System.Threading.Tasks;
using Fleck;

namespace BrareVan.LorbeRel.WebSockets.Handlers.Interfaces;

internal interface IWebSocketEventHandler
{
    Task HandleMessage(IWebSocketConnection socket, string message);
}
