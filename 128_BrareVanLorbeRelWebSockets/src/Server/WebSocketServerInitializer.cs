/*
 * Starts a Fleck WebSocket server on the loopback address after service initialization, trying a
 * fixed list of candidate ports. Ports already used as local endpoints of active TCP connections
 * are skipped, and the first port where Start succeeds is kept. Each accepted socket gets open and
 * message callbacks that forward to the connection and event handlers and log any exception.
 * Disposing the initializer disposes the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Fleck;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.LorbeRel.WebSockets.Handlers.Interfaces;

namespace BrareVan.LorbeRel.WebSockets.Server;

internal class WebSocketServerInitializer : IDisposable, IWebSocketServerInitializer, IAfterInit
{
    private WebSocketServer? _server;
    private readonly ILogger<WebSocketServerInitializer> _logger;
    private readonly IWebSocketConnectionHandler _webSocketConnectionHandler;
    private readonly IWebSocketEventHandler _webSocketEventHandler;
    	
    public WebSocketServerInitializer(ILogger<WebSocketServerInitializer> logger,
        IWebSocketConnectionHandler webSocketConnectionHandler, IWebSocketEventHandler webSocketEventHandler)
    {
        _logger = logger;
        _webSocketConnectionHandler = webSocketConnectionHandler;
        _webSocketEventHandler = webSocketEventHandler;
    }

    public Task OnAfterInit()
    {
        StartServer();
        return Task.CompletedTask;
    }

    public void StartServer()
    {
        // If every candidate is filtered out, the loop body never runs and _server stays null.
        foreach (var port in GetFreePortsFromSet(ListOfPortsToTry))
        {
            try
            {
                _server = new WebSocketServer($"ws://127.0.0.1:{port}");
                _server.Start(socket =>
                {
                    socket.OnOpen = () => SocketOnOpen(socket);
                    socket.OnMessage = message => SocketOnMessage(socket, message);
                });

                _logger.LogInformation("Server started on {serverLocation}", _server.Location);
            }
            catch (Exception e)
            {
                // After logging the failure, the loop tries the next free port.
                _logger.LogError("Failed to start server on port {port} {exceptionMessage}", port, e.Message);
                continue;
            }

            // Reached only after a successful start, which ends the search.
            break;
        }

        if (_server is null)
        {
            _logger.LogWarning("Unable to start the server on any available port");
        }
    }

    private static int[] ListOfPortsToTry => [9247, 9252, 9254, 9260, 9265, 9268];

    private static int[] GetFreePortsFromSet(int[] portsToTry)
    {
        // Each candidate that appears as the local port of an active TCP connection is removed;
        // for example, a connection on local port 9247 leaves the other five candidates.
        var connections = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections();
        var freeWebSocketSet = portsToTry.ToHashSet();
        
        foreach (var connection in connections)
        {
            var localPort = connection.LocalEndPoint.Port;
            freeWebSocketSet.Remove(localPort);
        }

        return freeWebSocketSet.ToArray();
    }
    
    /// <summary>
    /// The method is async void to fit the Action&lt;string&gt; callback, so the catch keeps
    /// exceptions from escaping where nothing could observe them.
    /// </summary>
    private async void SocketOnMessage(IWebSocketConnection socket, string message)
    {
        try
        {
            await _webSocketEventHandler.HandleMessage(socket, message);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to handle message from WebSocket");
        }
    }

    /// <summary>
    /// The same async void pattern as the message callback, for connection opening.
    /// </summary>
    private async void SocketOnOpen(IWebSocketConnection socket)
    {
        
        try
        {
            await _webSocketConnectionHandler.OnConnectionOpened(socket);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to handle WebSocket client connection");
        }
    }

    public void Dispose()
    {
        // _server is null when no server was created.
        _server?.Dispose();
    }
}
