namespace BrareVan.Communication.Ipc.Discovery.PubSub;

using System.Threading.Tasks;

/// <summary>
/// Represents IPC publisher.
/// </summary>
public interface IPublisher
{
    /// <summary>
    /// Processes query from an event.
    /// </summary>
    /// <typeparam name="TQuery">Query type.</typeparam>
    /// <typeparam name="TQueryResult">Query result type.</typeparam>
    /// <param name="eventData">Query data from event.</param>
    /// <param name="topic">Topic string.</param>
    /// <returns><see cref="Task"/> with query result.</returns>
    Task<TQueryResult> Query<TQuery, TQueryResult>(TQuery eventData, string topic = "");

    /// <summary>
    /// Gets all registered queries.
    /// </summary>
    /// <returns><see cref="Task"/> with <see cref="QueryAndTopic"/> array.</returns>
    Task<QueryAndTopic[]> GetRegisteredQueriesAndTopics();

    /// <summary>
    /// Publishes event.
    /// </summary>
    /// <typeparam name="TEvent">Event type.</typeparam>
    /// <param name="eventData">Event data.</param>
    /// <param name="topic">Topic.</param>
    Task Publish<TEvent>(TEvent eventData, string topic = "");
}
