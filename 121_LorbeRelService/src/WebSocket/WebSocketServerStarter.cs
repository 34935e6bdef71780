using BrareVan.LorbeRel.WebSockets.Server;

namespace LorbeRel.Service.WebSocket;

/// <summary>
/// Starts the browser-extension WebSocket server of 128. The server already starts as an
/// after-init step (WebSocketModule), so this is no startup step itself: Start only delegates.
/// </summary>
public class WebSocketServerStarter
{
    private readonly IWebSocketServerInitializer _webSocketServerInitializer;

    public WebSocketServerStarter(IWebSocketServerInitializer webSocketServerInitializer)
    {
        _webSocketServerInitializer = webSocketServerInitializer;
    }

    public void Start() => _webSocketServerInitializer.StartServer();
}
