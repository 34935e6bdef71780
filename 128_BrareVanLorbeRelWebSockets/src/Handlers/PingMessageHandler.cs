/*
 * Answers a deserialized ping by sending a pong over the same socket through the shared client.
 */
using System.Threading.Tasks;
using Fleck;
using BrareVan.LorbeRel.WebSockets.Handlers.Interfaces;
using BrareVan.LorbeRel.WebSockets.Messages;
using BrareVan.LorbeRel.WebSockets.Server;

namespace BrareVan.LorbeRel.WebSockets.Handlers;

internal class PingMessageHandler: IWebSocketMessageHandler<PingMessage>
{
    private readonly IWebSocketClient _client;

    public PingMessageHandler(IWebSocketClient client)
    {
        _client = client;
    }
    
    public async Task Handle(IWebSocketConnection socket, PingMessage message)
    {
        // The ping's ReqId is echoed back so the client can match the pong to its request.
        await _client.SendSerializedMessage(socket, new PongMessage(message.ReqId));
    }
}
