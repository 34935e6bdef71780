/*
 * Supplies the fixed set of notification topics that this provider always returns, plus one topic
 * equal to the entry assembly version.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

public class DefaultTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly List<string> _defaultTags;

    public DefaultTagProvider(
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider)
    {
        _defaultTags =
        [
            "content",
            "contentV2",
            "offer",
            "deeplink-v1",
            "deeplink-v2",
            "deeplink-v3",
            "deeplink-v4",
            "user_logout",
            "user_service_update",
            "dedicated_server_update",
            "user_product_update",
            "digital_footprint"
        ];

        // Added once at construction, so the version topic stays the same for the life of the
        // instance.
        _defaultTags.Add(sandboxAssembliesCacheProvider.EntryAssemblyVersion());
    }

    public Task<string[]> GetTopics()
    {
        // Returns a new array on each call, so callers cannot change the stored list.
        return Task.FromResult(_defaultTags.ToArray());
    }
}
