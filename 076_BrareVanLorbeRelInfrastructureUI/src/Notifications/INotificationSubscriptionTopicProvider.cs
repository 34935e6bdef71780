/*
 * Asynchronously supplies notification subscription topic names as a string array.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;

public interface INotificationSubscriptionTopicProvider
{
    Task<string[]> GetTopics();
}
