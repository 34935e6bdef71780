namespace BrareVan.Communication.Ipc.Discovery.PubSub;

using System;
using System.Threading.Tasks;

/// <summary>
/// Represents IPC subscriber.
/// </summary>
public interface ISubscriber
{
    /// <summary>
    /// Sets server pipe to receive events from.
    /// </summary>
    /// <param name="serverChannel">Server pipe name.</param>
    void SetServer(string serverChannel);

    /// <summary>
    /// Subscribes event handler.
    /// </summary>
    /// <typeparam name="TEvent">Type of event.</typeparam>
    /// <param name="clientHandler">Event handler method.</param>
    /// <param name="topic">Topic.</param>
    void Subscribe<TEvent>(Func<TEvent, Task> clientHandler, string topic = "");

    /// <summary>
    /// Unsubscribes event handler.
    /// </summary>
    /// <typeparam name="T">Type of event.</typeparam>
    /// <param name="handler">Event handler method.</param>
    /// <param name="topic">Topic.</param>
    void Unsubscribe<T>(Func<T, Task> handler, string topic = "");

    /// <summary>
    /// Registers query handler.
    /// </summary>
    /// <typeparam name="TQueryData">Type of query data.</typeparam>
    /// <typeparam name="TQueryResult">Type of query result.</typeparam>
    /// <param name="clientHandler">Query handler method.</param>
    /// <param name="topic">Topic.</param>
    void RegisterQueryHandler<TQueryData, TQueryResult>(Func<TQueryData, Task<TQueryResult>> clientHandler, string topic = "");

    /// <summary>
    /// Unregisters query handler.
    /// </summary>
    /// <typeparam name="TQueryData">Type of query data.</typeparam>
    /// <typeparam name="TQueryResult">Type of query result.</typeparam>
    /// <param name="clientHandler">Query handler method.</param>
    /// <param name="topic">Topic.</param>
    void UnregisterQueryHandler<TQueryData, TQueryResult>(Func<TQueryData, Task<TQueryResult>> clientHandler, string topic = "");
}
