/*
 * Maps an event name plus protocol version to the handler type that processes it, using a fixed
 * dictionary keyed by value-equal VersionedMessage pairs.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.WebSockets.Handlers;
using BrareVan.LorbeRel.WebSockets.Messages;

namespace BrareVan.LorbeRel.WebSockets.Helpers;

internal class ExtensionMessageActionMapper : IExtensionMessageActionMapper
{
    /// <summary>
    /// Both events exist only at version 1, and names match case-sensitively, so "Ping" or version
    /// 2 finds nothing.
    /// </summary>
    private readonly Dictionary<VersionedMessage, Type> _versionedHandlersMap = new()
    {
        { new VersionedMessage("ping", 1), typeof(PingMessageHandler) },
        { new VersionedMessage("requestFingerprint", 1), typeof(RequestFingerprintMessageHandler) }
    };

    public bool TryGetValue(string message, int version, out Type? messageHandler)
    {
        var key = new VersionedMessage(message, version);
        return _versionedHandlersMap.TryGetValue(key, out messageHandler);
    }
}
