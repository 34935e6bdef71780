/*
 * Supplies the platform's notification subscription topics: the fixed tag windows plus an OS
 * architecture tag made by SafeToLowercaseString. The architecture tag is computed once per
 * process and shared by all instances.
 */
using System.Runtime.InteropServices;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

public class PlatformTagProvider : INotificationSubscriptionTopicProvider
{
    private const string WindowsTag = "windows";

    public Task<string[]> GetTopics()
    {
        return Task.FromResult(new[] { WindowsTag, _architectureTag.Value });
    }

    private static readonly Lazy<string> _architectureTag = new(() => RuntimeInformation.OSArchitecture.SafeToLowercaseString());
}
