/*
 * Public entry point for starting the local WebSocket server.
 */
namespace BrareVan.LorbeRel.WebSockets.Server;

public interface IWebSocketServerInitializer
{
    void StartServer();
}
