namespace BrareVan.Communication.Ipc.Discovery.PubSub;

using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Discovery.Discovery;
using BrareVan.Communication.Ipc.Discovery.PubSub.Internal;
using BrareVan.Communication.Ipc.Discovery.PubSub.Internal.Serialization;
using BrareVan.Communication.Ipc.Routing.Server;

/// <summary>
/// Publish/subscribe and queries between processes. Each process that receives serves <see cref="ITransportPubHost"/>
/// on its own pipe (<see cref="SetServer"/>); publishing and querying reach every such pipe that discovery finds,
/// this process's own included. Events and queries are told apart by their type's full name, and by topic.
/// </summary>
public class PubSubHost : IPublisher, ISubscriber, ITransportPubHost, ISubscriberQueryTopics,
    IGrpcService<ITransportPubHost>, IGrpcServiceBuilder, IDisposable
{
    private readonly IPipeDiscovery _discovery;
    private readonly IIpcJsonSerializer _serializer = new IpcJsonSerializer();
    private readonly ConcurrentDictionary<string, IEventDispatcher> _eventHandlers = new();
    private readonly ConcurrentDictionary<string, IQueryDispatcher> _queryHandlers = new();
    private MelranexGrpcServerRouter? _server;

    public PubSubHost(IPipeDiscovery discovery)
    {
        _discovery = discovery;
    }

    public void SetServer(string serverChannel)
    {
        _server?.Dispose();
        _server = ((ITransportPubHost)this).GetServerOf(serverChannel);
    }

    public Task Publish<TEvent>(TEvent eventData, string topic = "")
    {
        var messageJson = _serializer.Serialize(eventData);
        return _discovery.GetCaller<ITransportPubHost>().InvokeAll(host => host.PublishIpc(NameOf<TEvent>(), messageJson, topic));
    }

    /// <summary>Asks every host; the first that answers the query type on the topic gives the result.</summary>
    public async Task<TQueryResult> Query<TQuery, TQueryResult>(TQuery eventData, string topic = "")
    {
        var messageJson = _serializer.Serialize(eventData);
        var answers = new ConcurrentQueue<string>();
        await _discovery.GetCaller<ITransportPubHost>().InvokeAll(async host =>
        {
            var registered = await host.GetRegisteredQueriesAndTopics().ConfigureAwait(false);
            if (registered.Any(query => query.Query == NameOf<TQuery>() && query.Topic == topic))
            {
                answers.Enqueue(await host.QueryIpc(NameOf<TQuery>(), messageJson, topic).ConfigureAwait(false));
            }
        }).ConfigureAwait(false);

        return answers.TryDequeue(out var answer)
            ? _serializer.Deserialize<TQueryResult>(answer)
            : throw new MelranexClientGrpcException($"No host answers {typeof(TQuery).Name} on topic '{topic}'.", ErrorCode.NotSupported);
    }

    public void Subscribe<TEvent>(Func<TEvent, Task> clientHandler, string topic = "") =>
        ((BasicHandler<TEvent>)_eventHandlers.GetOrAdd(NameOf<TEvent>(), _ => new BasicHandler<TEvent>(_serializer))).AddClient(clientHandler, topic);

    public void Unsubscribe<T>(Func<T, Task> handler, string topic = "")
    {
        if (_eventHandlers.TryGetValue(NameOf<T>(), out var handlers))
        {
            ((BasicHandler<T>)handlers).UnsubscribeFunc(handler, topic);
        }
    }

    public void RegisterQueryHandler<TQueryData, TQueryResult>(Func<TQueryData, Task<TQueryResult>> clientHandler, string topic = "") =>
        ((BasicQueryHandler<TQueryData, TQueryResult>)_queryHandlers.GetOrAdd(NameOf<TQueryData>(),
            _ => new BasicQueryHandler<TQueryData, TQueryResult>(_serializer))).AddClient(clientHandler, topic);

    public void UnregisterQueryHandler<TQueryData, TQueryResult>(Func<TQueryData, Task<TQueryResult>> clientHandler, string topic = "")
    {
        if (_queryHandlers.TryGetValue(NameOf<TQueryData>(), out var handlers))
        {
            ((BasicQueryHandler<TQueryData, TQueryResult>)handlers).UnsubscribeFunc(clientHandler, topic);
        }
    }

    public Task PublishIpc(string eventType, string messageJson, string topic = "") =>
        _eventHandlers.TryGetValue(eventType, out var handlers) ? handlers.Dispatch(messageJson, topic) : Task.CompletedTask;

    public Task<string> QueryIpc(string eventType, string messageJson, string topic = "") =>
        _queryHandlers.TryGetValue(eventType, out var handlers)
            ? handlers.Query(messageJson, topic)
            : throw new MelranexClientGrpcException($"No handler of {eventType}.", ErrorCode.NotSupported);

    /// <summary>The queries this process answers.</summary>
    public Task<QueryAndTopic[]> GetRegisteredQueriesAndTopics() =>
        Task.FromResult(_queryHandlers.SelectMany(query => query.Value.Topics.Select(topic => new QueryAndTopic { Query = query.Key, Topic = topic })).ToArray());

    public string[] GetHandledTopics() => _queryHandlers.Values.SelectMany(query => query.Topics).Distinct().ToArray();

    public void Dispose() => _server?.Dispose();

    private static string NameOf<T>() => typeof(T).FullName!;
}
