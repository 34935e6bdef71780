namespace BrareVan.Communication.Ipc.Discovery.PubSub.Internal;

using System;
using System.Threading.Tasks;

/// <summary>
/// Represents basic query handler.
/// </summary>
/// <typeparam name="TQueryData">Type of query data.</typeparam>
/// <typeparam name="TQueryResult">Type of query result.</typeparam>
internal interface IBasicQueryHandler<TQueryData, TQueryResult>
{
    /// <summary>
    /// Gets number of existing query handler methods.
    /// </summary>
    int ClientCount { get; }

    /// <summary>
    /// Adds query handler method for specific topic.
    /// </summary>
    /// <param name="handler">Query handler method to add.</param>
    /// <param name="topic">Topic.</param>
    void AddClient(Func<TQueryData, Task<TQueryResult>> handler, string topic);

    /// <summary>
    /// Unsubscribes event handler method.
    /// </summary>
    /// <param name="handler">Query handler method.</param>
    /// <param name="topic">Topic for which to unsubscribe the query handler.</param>
    /// <returns>True if unsubscribe happened successfully. False if no such query handler was found.</returns>
    bool UnsubscribeFunc(Func<TQueryData, Task<TQueryResult>> handler, string topic);
}
