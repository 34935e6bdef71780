using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using BrareVan.LorbeRel.Mqtt.Contracts;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter;

/// <summary>
/// Hands the MQTT client the topics of every notification-center topic provider (the tag
/// providers here and those other modules add).
/// </summary>
public class NotificationCenterSubscriptionTags(IEnumerable<INotificationSubscriptionTopicProvider> topicProviders)
    : IMqttSubscriptionTagProvider
{
    public async Task<string[]> GetTagsToSubscribe() =>
        (await Task.WhenAll(topicProviders.Select(p => p.GetTopics())).ConfigureAwait(false))
        .SelectMany(topics => topics)
        .Distinct()
        .ToArray();
}
