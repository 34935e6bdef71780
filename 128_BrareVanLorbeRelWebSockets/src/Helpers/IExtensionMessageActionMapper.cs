/*
 * Lookup contract from event name and version to handler type.
 */
using System;

namespace BrareVan.LorbeRel.WebSockets.Helpers;

internal interface IExtensionMessageActionMapper
{
    bool TryGetValue(string message, int version, out Type? messageHandler);
}
