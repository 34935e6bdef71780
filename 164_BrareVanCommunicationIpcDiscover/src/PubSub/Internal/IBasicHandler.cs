namespace BrareVan.Communication.Ipc.Discovery.PubSub.Internal;

using System;
using System.Threading.Tasks;

/// <summary>
/// Represents basic event handler.
/// </summary>
/// <typeparam name="TEvent">Event type.</typeparam>
internal interface IBasicHandler<TEvent>
{
    /// <summary>
    /// Gets number of handler event methods.
    /// </summary>
    int ClientCount { get; }

    /// <summary>
    /// Adds handler event method for specific topic.
    /// </summary>
    /// <param name="handler">Handler event method to add.</param>
    /// <param name="topic">Topic.</param>
    void AddClient(Func<TEvent, Task> handler, string topic);

    /// <summary>
    /// Unsubscribes event handler method.
    /// </summary>
    /// <param name="handler">Event handler method.</param>
    /// <param name="topic">Topic for which to unsubscribe the event handler.</param>
    /// <returns>True if unsubscribe happened successfully. False if no such event handler was found.</returns>
    bool UnsubscribeFunc(Func<TEvent, Task> handler, string topic);
}
