/*
 * Contract for serializing any message and sending it on a socket.
 */
using System.Threading.Tasks;
using Fleck;

namespace BrareVan.LorbeRel.WebSockets.Server;

internal interface IWebSocketClient
{
    Task SendSerializedMessage<T>(IWebSocketConnection socket, T message);
}
