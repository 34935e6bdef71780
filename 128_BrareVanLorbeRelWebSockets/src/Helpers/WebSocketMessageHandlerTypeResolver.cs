/*
 * Reflection helpers that recover a handler's message type from the IWebSocketMessageHandler<T> it
 * implements and rebuild the closed interface type from that message type.
 */
using System;
using System.Linq;
using BrareVan.LorbeRel.WebSockets.Handlers.Interfaces;

namespace BrareVan.LorbeRel.WebSockets.Helpers;

internal static class WebSocketMessageHandlerTypeResolver
{
    private static readonly Type _genericHandlerType = typeof(IWebSocketMessageHandler<>);

    public static Type? GetHandlerInstanceType(Type? argumentType)
    {
        // Null input gives null, which the caller treats as a reason to skip the message.
        return argumentType is not null ? _genericHandlerType.MakeGenericType(argumentType) : null;
    }
    
    public static Type? GetArgumentType(Type handlerType)
    {
        // Returns null when no closed IWebSocketMessageHandler<T> is implemented; with several,
        // the first one returned by GetInterfaces wins.
        var handlerInterfaceType = handlerType
            .GetInterfaces()
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == _genericHandlerType);
        
        return handlerInterfaceType == null ? null : handlerInterfaceType.GetGenericArguments().FirstOrDefault();
    }
}
