/*
 * Declares an internal contract for asynchronously subscribing to all topics.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Messaging
{
    internal interface ISubscriber
    {
        /// <summary>
        /// The default token never cancels, so callers may omit it.
        /// </summary>
        Task SubscribeToAllTopics(CancellationToken ct = default);
    }
}
