/*
 * Routes each incoming text message. It first parses only the event name and answers with a
 * parse-error message if that fails. It then looks up a handler type from the event name and the
 * version taken from the connection path. The handler is resolved from a fresh async DI scope, its
 * message type is found by reflection, and the raw JSON is deserialized again into that type
 * before Handle is invoked. Unknown event and version pairs are dropped without a reply.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Fleck;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.WebSockets.Handlers.Interfaces;
using BrareVan.LorbeRel.WebSockets.Helpers;
using BrareVan.LorbeRel.WebSockets.Messages;
using BrareVan.LorbeRel.WebSockets.Server;

namespace BrareVan.LorbeRel.WebSockets.Handlers;

internal class WebSocketEventHandler : IWebSocketEventHandler
{
    private readonly ILogger<WebSocketEventHandler> _logger;
    private readonly IExtensionMessageActionMapper _extensionMessageActionMapper;
    private readonly IEventSerializer _eventSerializer;
    private readonly IWebSocketClient _client;
    private readonly IServiceProvider _serviceProvider;

    public WebSocketEventHandler(ILogger<WebSocketEventHandler> logger,
        IExtensionMessageActionMapper extensionMessageActionMapper, IEventSerializer eventSerializer,
        IWebSocketClient client, IServiceProvider serviceProvider)
    {
        _logger = logger;
        _extensionMessageActionMapper = extensionMessageActionMapper;
        _eventSerializer = eventSerializer;
        _client = client;
        _serviceProvider = serviceProvider;
    }

    public async Task HandleMessage(IWebSocketConnection socket, string message)
    {
        _logger.LogInformation("Received message: {message}", message);
        
        var defaultMessage = TryDeserializeMessage(message);
        // Null covers both a thrown exception (invalid JSON or a missing required "event"
        // property) and the JSON literal null.
        if (defaultMessage == null)
        {
            await _client.SendSerializedMessage(socket, new ParseErrorMessage());
            return;
        }

        // The original string is passed on because the typed handler deserializes it again into
        // its own message class.
        await HandleEventMessage(socket, message, defaultMessage.Event);
    }

    private DefaultMessage? TryDeserializeMessage(string jsonMessage)
    {
        try
        {
            return _eventSerializer.Deserialize<DefaultMessage>(jsonMessage);
        }
        catch (Exception exception)
        {
            _logger.LogError("Failed to deserialize message {exception}", exception);
            return null;
        }
    }

    private async Task HandleEventMessage(IWebSocketConnection socket, string message, string eventName)
    {
        // Only the last character of the path is read, so "/ws/1" gives version 1. A non-digit
        // last character makes int.Parse throw, and the server's message callback catches and logs
        // that exception.
        var pathEnding = socket.ConnectionInfo.Path.Last();
        var version = int.Parse(pathEnding.ToString());
        // The bool result is ignored; a missing key leaves handlerType null, which ends handling
        // without any reply.
        _extensionMessageActionMapper.TryGetValue(eventName, version, out var handlerType);
        if (handlerType == null)
        {
            return;
        }
        
        await InvokeMessageHandler(handlerType, message, socket);
    }
    
    private async Task InvokeMessageHandler(Type handlerType, string message, IWebSocketConnection socket)
    {
        // The scope is disposed when this method finishes, together with the disposable services
        // it created.
        await using var scope = _serviceProvider.CreateAsyncScope();
        var handlerInstance = scope.ServiceProvider.GetService(handlerType)!;
        // For PingMessageHandler this yields PingMessage, and the closed interface becomes
        // IWebSocketMessageHandler<PingMessage>.
        var argType = WebSocketMessageHandlerTypeResolver.GetArgumentType(handlerType);
        var eventHandlerType = WebSocketMessageHandlerTypeResolver.GetHandlerInstanceType(argType);
        
        if (eventHandlerType == null || argType == null)
        {
            return;
        }
            
        // Handle is looked up on the interface type so the same call works for every handler, and
        // the returned Task is awaited so handler exceptions surface here.
        await (Task)eventHandlerType.GetMethod("Handle")!.Invoke(handlerInstance,
            [socket, _eventSerializer.Deserialize(message, argType)])!;
    }
}
