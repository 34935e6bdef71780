/*
 * Keeps a thread-safe registry of async event handlers, grouped by the TypeInformation built from
 * each handler's generic event type. Handlers come in two shapes, with or without a
 * CancellationToken, and each shape has its own add and remove pair. Adding creates a type's
 * handler list on first use. Removing the last handler of a type drops that type's entry. GetTypes
 * and TryGet read the registry for callers that need to find the handlers for an incoming event
 * type.
 */
#nullable enable

using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes.PubSub
{
    internal sealed class EventHandlers
    {
        /// <summary>
        /// One EventHandlerList per event type; a key is present only while its list was last seen
        /// non-empty by a remove.
        /// </summary>
        private readonly ConcurrentDictionary<TypeInformation, EventHandlerList> _eventHandlers = new ConcurrentDictionary<TypeInformation, EventHandlerList>();

        internal bool AddObsolete<T>(Func<T, Task> handler)
        {
            var eventType = TypeInformation.FromType(typeof(T));
            PipeTrace.Log.EventTargetRegister(eventType.GetTypeHash());

            if (!_eventHandlers.TryGetValue(eventType, out var list))
            {
                list = new EventHandlerList();
                if (!_eventHandlers.TryAdd(eventType, list))
                {
                    // TryAdd fails only when another thread stored a list for this type after the
                    // TryGetValue above. Retrying reads that stored list, so the handler is not
                    // left in the discarded local list.
                    return AddObsolete(handler);
                }
            }

            return list.TryAddObsolete(handler);
        }

        internal bool Add<T>(Func<T, CancellationToken, Task> handler)
        {
            var eventType = TypeInformation.FromType(typeof(T));
            PipeTrace.Log.EventTargetRegister(eventType.GetTypeHash());

            if (!_eventHandlers.TryGetValue(eventType, out var list))
            {
                list = new EventHandlerList();
                if (!_eventHandlers.TryAdd(eventType, list))
                {
                    // Same retry as in AddObsolete: the handler must land in the list the
                    // dictionary actually holds.
                    return Add(handler);
                }
            }

            return list.TryAdd(handler);
        }

        internal bool RemoveObsolete<T>(Func<T, Task> handler)
        {
            var eventType = TypeInformation.FromType(typeof(T));
            PipeTrace.Log.EventTargetUnregister(eventType.GetTypeHash());

            if (!_eventHandlers.TryGetValue(eventType, out var list))
            {
                return false;
            }

            if (!list.TryRemoveObsolete(handler))
            {
                return false;
            }

            // Other handlers remain, so the type entry stays and the removal counts as a success.
            if (!list.IsEmpty)
            {
                return true;
            }

            // The last handler is gone, so the type entry is dropped and GetTypes stops reporting
            // it. The result is false if the entry was already removed.
            return _eventHandlers.TryRemove(eventType, out _);
        }

        internal bool Remove<T>(Func<T, CancellationToken, Task> handler)
        {
            var eventType = TypeInformation.FromType(typeof(T));
            PipeTrace.Log.EventTargetUnregister(eventType.GetTypeHash());

            if (!_eventHandlers.TryGetValue(eventType, out var list))
            {
                return false;
            }

            if (!list.TryRemove(handler))
            {
                return false;
            }

            if (!list.IsEmpty)
            {
                return true;
            }

            return _eventHandlers.TryRemove(eventType, out _);
        }

        internal TypeInformation[] GetTypes()
        {
            // A snapshot of the registered types at this moment; later adds and removes do not
            // change the returned array.
            return _eventHandlers.Keys.ToArray();
        }

        internal EventHandlerList? TryGet(TypeInformation eventType)
        {
            // Null means no handler of this type is registered right now.
            return _eventHandlers.TryGetValue(eventType, out var list) ? list : null;
        }
    }
}
