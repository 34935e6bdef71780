/*
 * Sends a message as JSON text on the given socket, using the shared serializer.
 */
using System.Threading.Tasks;
using Fleck;
using BrareVan.LorbeRel.WebSockets.Helpers;

namespace BrareVan.LorbeRel.WebSockets.Server;

internal class WebSocketClient : IWebSocketClient
{
    private readonly IEventSerializer _eventSerializer;

    public WebSocketClient(IEventSerializer eventSerializer)
    {
        _eventSerializer = eventSerializer;
    }

    public async Task SendSerializedMessage<T>(IWebSocketConnection socket, T message)
    {
        // Serialization happens before the send, so a serializer failure sends nothing.
        await socket.Send(_eventSerializer.Serialize(message));
    }
}
