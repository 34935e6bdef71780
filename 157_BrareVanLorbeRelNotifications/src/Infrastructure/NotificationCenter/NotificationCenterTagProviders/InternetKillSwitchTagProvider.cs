/*
 * Adds the "int-ks-off" topic only while the internet kill switch setting reads as disabled.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

#nullable enable
public class InternetKillSwitchTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly ILogger _log;

    public InternetKillSwitchTagProvider(
        IKillSwitchSettingsManager killSwitchSettingsManager,
        ILogger<InternetKillSwitchTagProvider> log)
    {
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _log = log;
    }

    public async Task<string[]> GetTopics()
    {
        try
        {
            var enabled = await _killSwitchSettingsManager.GetInternetKillSwitchEnabled();
            // When the switch is enabled, no topic is returned; a failure to read the setting,
            // which is logged, also gives no topic.
            return enabled ? Array.Empty<string>() : new[] { "int-ks-off" };
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to get internet kill switch tag to subscribe");
            return Array.Empty<string>();
        }
    }
}
