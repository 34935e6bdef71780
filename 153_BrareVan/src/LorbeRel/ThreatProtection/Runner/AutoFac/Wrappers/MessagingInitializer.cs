using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac.Wrappers.Types;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.PubSub;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac.Wrappers;

internal class MessagingInitializer : IMessagingInitializer
{
    private readonly IEventTarget _events;
    private readonly IQueryTarget _queries;
    private readonly IComponentContext _serviceProvider;
    private readonly TpTypeResolver _typeResolver;
    private readonly ILogger<MessagingInitializer> _logger;
    private readonly MethodInfo _addQueryMethod;
    private readonly MethodInfo _subscribeMethod;
    private readonly Type _queryHandlerWrapperType;
    private readonly Type _eventHandlerWrapperType;

    private const string EventHandlerMethodName = "Handle";
    private const string QueryHandlerMethodName = "Query";
    private readonly List<object> _queryHandlerWrappers;
    private readonly List<object> _eventHandlerWrappers;

    public MessagingInitializer(ILogger<MessagingInitializer> logger, IEventTarget events, IQueryTarget queries, IComponentContext serviceProvider, TpTypeResolver typeResolver)
    {
        _events = events;
        _queries = queries;
        _serviceProvider = serviceProvider;
        _typeResolver = typeResolver;
        _logger = logger;

        // Add and Subscribe each have a token-taking overload; take the one whose handler is Func<T, Task>.
        _addQueryMethod = typeof(IQueryTarget).GetMethods().Single(m => m.Name == nameof(IQueryTarget.Add) && m.GetParameters()[0].ParameterType.GetGenericTypeDefinition() == typeof(Func<,>));
        _subscribeMethod = typeof(IEventTarget).GetMethods().Single(m => m.Name == nameof(IEventTarget.Subscribe) && m.GetParameters()[0].ParameterType.GetGenericTypeDefinition() == typeof(Func<,>));

        _queryHandlerWrapperType = typeof(QueryHandlerWrapper<,>);
        _eventHandlerWrapperType = typeof(EventHandlerWrapper<>);
        _queryHandlerWrappers = [];
        _eventHandlerWrappers = [];
    }

    /// <inheritdoc/>
    public void Initialize()
    {
        SubscribeToQueries();
        SubscribeToEvents();
        _logger.LogInformation("Handler registration done");
    }

    // we can use reflection to avoid having to register all the queries and events
    // resolve all the types which implement the interfaces, and inject them in the delegates
    private void SubscribeToEvents()
    {
        foreach (MessageTypePair eventType in _typeResolver.GetEventTypes())
        {
            // Builds Func<TEvent, Task>; for an event type E this is Func<E, Task>. CreateDelegate
            // throws unless the wrapper's Handle matches it exactly.
            Type handlerType = typeof(Func<,>).MakeGenericType(eventType.MessageType, typeof(Task));
            object wrapperInstance = Activator.CreateInstance(_eventHandlerWrapperType.MakeGenericType(eventType.MessageType), _serviceProvider)!;
            Delegate handlerDelegate = Delegate.CreateDelegate(handlerType, wrapperInstance, EventHandlerMethodName);

            // Errors raised inside Subscribe reach here wrapped in a TargetInvocationException.
            _subscribeMethod.MakeGenericMethod(eventType.MessageType)!.Invoke(_events, [handlerDelegate]);
            _logger.LogDebug("Subscribed to handle {EventName}", eventType.MessageType.Name);

            // Held for the same reason as the query wrappers below.
            _eventHandlerWrappers.Add(wrapperInstance);
        }
    }

    /// <summary>
    /// Subscribe to all queries. Calling this method will only subscribe to queries that exist when the method is called.
    /// </summary>
    private void SubscribeToQueries()
    {
        foreach (MessageTypePair queryType in _typeResolver.GetQueryTypes())
        {
            // For a query Q answered with int this builds Func<Q, Task<int>>. ReturnType is always
            // set here, because IQueryHandler has two type arguments.
            Type handlerType = typeof(Func<,>).MakeGenericType(queryType.MessageType, typeof(Task<>).MakeGenericType(queryType.ReturnType));
            // The wrapper keeps the container context and resolves the real handler only when a
            // message arrives, so handler lifetimes are not fixed at startup.
            object wrapperInstance = Activator.CreateInstance(_queryHandlerWrapperType.MakeGenericType(queryType.MessageType, queryType.ReturnType), _serviceProvider)!;
            Delegate handlerDelegate = Delegate.CreateDelegate(handlerType, wrapperInstance, QueryHandlerMethodName);

            // invoke method Add<TQuery, TResult> with the create delegate
            _addQueryMethod.MakeGenericMethod(queryType.MessageType, queryType.ReturnType)!.Invoke(_queries, [handlerDelegate]);
            _logger.LogDebug("Subscribed to handle {QueryName}", queryType.MessageType.Name);

            // add to the list to ensure that we don't garbage collect the wrapper instances
            _queryHandlerWrappers.Add(wrapperInstance);
        }
    }
}
