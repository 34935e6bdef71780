using Autofac;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.LorbeRel.WebSockets.Server;
using BrareVan.LorbeRel.WebSockets.Helpers;
using BrareVan.LorbeRel.WebSockets.Handlers;

namespace BrareVan.LorbeRel.WebSockets.Modules;

/// <summary>
/// Handlers are transient because each message resolves them inside a fresh scope.
/// </summary>
public class WebSocketModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // The event and connection handlers are registered by concrete type only.
        builder.Singletons()
            .Add<IWebSocketClient, WebSocketClient>()
            .Add<IWebSocketServerInitializer, WebSocketServerInitializer>()
            .Add<IExtensionMessageActionMapper, ExtensionMessageActionMapper>()
            .Add<WebSocketConnectionHandler>()
            .Add<IEventSerializer, EventSerializer>()
            .Add<WebSocketEventHandler>();

        builder.Transients()
            .Add<PingMessageHandler>()
            .Add<RequestFingerprintMessageHandler>();
    }
}
