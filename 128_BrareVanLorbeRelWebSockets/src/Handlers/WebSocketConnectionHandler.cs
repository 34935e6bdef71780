/*
 * Screens each newly opened connection by its Origin header against a fixed list of
 * browser-extension origins and closes the connection for any other origin. An accepted connection
 * whose path has fewer than three slash-separated segments is sent a version message naming the
 * highest supported version.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Fleck;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.WebSockets.Handlers.Interfaces;
using BrareVan.LorbeRel.WebSockets.Messages;
using BrareVan.LorbeRel.WebSockets.Server;

namespace BrareVan.LorbeRel.WebSockets.Handlers;

/// <summary>
/// Coordinates handling of WebSocket connections
/// </summary>
internal class WebSocketConnectionHandler : IWebSocketConnectionHandler
{
    private readonly ILogger<WebSocketConnectionHandler> _logger;
    private readonly IWebSocketClient _client;
    
    /// <summary>
    /// Matching uses exact, case-sensitive string comparison.
    /// </summary>
    private static readonly string[] _allowedOrigins =
    [
        "chrome-extension://fjoaledfpmneenckfbpdfhkmimnjocfa",
        "chrome-extension://fphgeikpdcdcheaochkhldmnfblfogla",
        "moz-extension://lorberelproxy@lorberel.com"
    ];

    public WebSocketConnectionHandler(ILogger<WebSocketConnectionHandler> logger, IWebSocketClient client)
    {
        _logger = logger;
        _client = client;
    }

    public async Task OnConnectionOpened(IWebSocketConnection socket)
    {
        // When the header is absent, origin stays null, which matches no entry, so the connection
        // is closed.
        socket.ConnectionInfo.Headers.TryGetValue("Origin", out var origin);

        _logger.LogInformation("Client origin header: {header}", origin);
        
        if (!_allowedOrigins.Contains(origin))
        {
            _logger.LogInformation("Websocket connection denied");
            socket.Close();
            return;
        }
        
        _logger.LogInformation("Websocket connection opened");

        // Split('/') turns "/" into ["", ""] (2 segments) and "/ws/1" into ["", "ws", "1"] (3), so
        // only the first gets the version message.
        if (GetConnectionPathSegments(socket).Length < 3) // No version path segment
        {
            await _client.SendSerializedMessage(socket, new VersionMessage($"v{HighestVersion}"));
        }
    }

    private static string[] GetConnectionPathSegments(IWebSocketConnection socket)
    {
        return socket.ConnectionInfo.Path.Split('/');
    }
    /// <summary>
    /// Forms the advertised version string, so 1 becomes "v1".
    /// </summary>
    private const int HighestVersion = 1;
}
