/*
 * Adds the "ac-off" subscription topic when the user's selected auto-connect types include Off,
 * and no topic otherwise.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

#nullable enable
public sealed class AutoConnectTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly IAutoConnectPersistedSettings _autoConnectSettings;
    private readonly ILogger _log;

    public AutoConnectTagProvider(
        IAutoConnectPersistedSettings autoConnectSettings,
        ILogger<AutoConnectTagProvider> log)
    {
        _autoConnectSettings = autoConnectSettings;
        _log = log;
    }

    public async Task<string[]> GetTopics()
    {
        try
        {
            // The settings are read on every call, so a change takes effect the next time topics
            // are collected.
            var isAutoConnectOff = (await _autoConnectSettings.GetSelectedAutoConnectTypes()).Contains(AutoConnectType.Off);
            var subscribedTopics = isAutoConnectOff ? new[] { "ac-off" } : Array.Empty<string>();

            _log.LogInformation($"Auto-connect tag [ac-off] is subscribed: {isAutoConnectOff}");

            return subscribedTopics;
        }
        catch (Exception ex)
        {
            // If reading the settings fails, the result is no topics, the same as when
            // auto-connect is on, and the error is logged instead of thrown.
            _log.LogError(ex, "Failed to get auto-connect tag to subscribe");
            return Array.Empty<string>();
        }
    }
}
