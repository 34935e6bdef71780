using System.Threading.Tasks;

namespace BrareVan.Communication.Ipc.Discovery.PubSub;

/// <summary>
/// Represents transport level IPC host used for publish and query events.
/// </summary>
public interface ITransportPubHost
{ 
    /// <summary>
    /// Publishes event.
    /// </summary>
    /// <param name="eventType">Event type name.</param>
    /// <param name="messageJson">Event data.</param>
    /// <param name="topic">Topic.</param>
    Task PublishIpc(string eventType, string messageJson, string topic = "");

    /// <summary>
    /// Queries the events.
    /// </summary>
    /// <param name="eventType">Type of query event.</param>
    /// <param name="messageJson">Query data.</param>
    /// <param name="topic">Topic.</param>
    /// <returns><see cref="Task"/> with string that represents query result.</returns>
    Task<string> QueryIpc(string eventType, string messageJson, string topic = "");

    /// <summary>
    /// Gets all registered queries, mapped to topics.
    /// </summary>
    /// <returns><see cref="Task"/> with <see cref="QueryAndTopic"/> array.</returns>
    Task<QueryAndTopic[]> GetRegisteredQueriesAndTopics();
}
