namespace BrareVan.Communication.Ipc.Discovery.PubSub.Internal;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Discovery.PubSub.Internal.Serialization;

/// <summary>Hands an event that arrived as JSON to the handlers of its topic.</summary>
internal interface IEventDispatcher
{
    Task Dispatch(string messageJson, string topic);
}

/// <summary>Answers a query that arrived as JSON with the first handler of its topic, as JSON.</summary>
internal interface IQueryDispatcher
{
    IEnumerable<string> Topics { get; }

    Task<string> Query(string messageJson, string topic);
}

internal class BasicHandler<TEvent>(IIpcJsonSerializer serializer) : IBasicHandler<TEvent>, IEventDispatcher
{
    private readonly List<(Func<TEvent, Task> Handler, string Topic)> _clients = [];

    public int ClientCount
    {
        get { lock (_clients) return _clients.Count; }
    }

    public void AddClient(Func<TEvent, Task> handler, string topic)
    {
        lock (_clients) _clients.Add((handler, topic));
    }

    public bool UnsubscribeFunc(Func<TEvent, Task> handler, string topic)
    {
        lock (_clients) return _clients.Remove((handler, topic));
    }

    public Task Dispatch(string messageJson, string topic)
    {
        var eventData = serializer.Deserialize<TEvent>(messageJson);
        Func<TEvent, Task>[] handlers;
        lock (_clients) handlers = _clients.Where(client => client.Topic == topic).Select(client => client.Handler).ToArray();
        return Task.WhenAll(handlers.Select(handler => handler(eventData)));
    }
}

internal class BasicQueryHandler<TQueryData, TQueryResult>(IIpcJsonSerializer serializer)
    : IBasicQueryHandler<TQueryData, TQueryResult>, IQueryDispatcher
{
    private readonly List<(Func<TQueryData, Task<TQueryResult>> Handler, string Topic)> _clients = [];

    public int ClientCount
    {
        get { lock (_clients) return _clients.Count; }
    }

    public IEnumerable<string> Topics
    {
        get { lock (_clients) return _clients.Select(client => client.Topic).Distinct().ToArray(); }
    }

    public void AddClient(Func<TQueryData, Task<TQueryResult>> handler, string topic)
    {
        lock (_clients) _clients.Add((handler, topic));
    }

    public bool UnsubscribeFunc(Func<TQueryData, Task<TQueryResult>> handler, string topic)
    {
        lock (_clients) return _clients.Remove((handler, topic));
    }

    public async Task<string> Query(string messageJson, string topic)
    {
        Func<TQueryData, Task<TQueryResult>>? handler;
        lock (_clients) handler = _clients.FirstOrDefault(client => client.Topic == topic).Handler;
        if (handler == null)
        {
            throw new InvalidOperationException($"No handler of {typeof(TQueryData).Name} on topic '{topic}'.");
        }

        return serializer.Serialize(await handler(serializer.Deserialize<TQueryData>(messageJson)).ConfigureAwait(false));
    }
}
