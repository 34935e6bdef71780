using System;

namespace BrareVan.Communication.InProcess.Resolving.Cache;

/// <summary>
/// Represents cache key combining event type and handler type
/// </summary>
/// <param name="EventType">Event type</param>
/// <param name="HandlerType">Handler type</param>
internal readonly record struct CacheKey(Type EventType, Type HandlerType);
