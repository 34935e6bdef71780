/*
 * Autofac registrations for the WebSocket feature: infrastructure services become singletons, and
 * per-message handlers become transients.
 */
using Autofac;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.LorbeRel.WebSockets.Handlers.Interfaces;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.LorbeRel.WebSockets.Server;
using BrareVan.LorbeRel.WebSockets.Helpers;
using BrareVan.LorbeRel.WebSockets.Handlers;

namespace BrareVan.LorbeRel.WebSockets.Modules;

public class WebSocketModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // The server starts as an after-init step of the service.
        builder.Singletons()
            .Add<WebSocketClient, IWebSocketClient>()
            .Add<WebSocketServerInitializer, IWebSocketServerInitializer, IAfterInit>()
            .Add<ExtensionMessageActionMapper, IExtensionMessageActionMapper>()
            .Add<WebSocketConnectionHandler, IWebSocketConnectionHandler>()
            .Add<EventSerializer, IEventSerializer>()
            .Add<WebSocketEventHandler, IWebSocketEventHandler>();

        // Handlers are registered by concrete type because the event handler resolves them using
        // the Type that the action mapper returns. Any newly mapped handler needs a registration
        // here too.
        builder.Transients()
            .Add<PingMessageHandler>()
            .Add<RequestFingerprintMessageHandler>();
    }
}
