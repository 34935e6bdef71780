/*
 * Composite dictionary key pairing an event type with an open handler type.
 */
namespace BrareVan.Communication.EventBus.Resolving.Cache;

internal readonly record struct CacheKey(Type EventType, Type HandlerType);
