namespace BrareVan.Communication.Ipc.Discovery.PubSub;

/// <summary>
/// Represents subscriber that processes queries by topic.
/// </summary>
internal interface ISubscriberQueryTopics
{
    /// <summary>
    /// Gets handled topics.
    /// </summary>
    /// <returns><see cref="string"/> array with handled topics.</returns>
    string[] GetHandledTopics();
}
