/*
 * Adds the "app-ks-off" topic only while the config facade reports the app kill switch as
 * disabled.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

#nullable enable
public class KillSwitchTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly ILogger _log;
    private readonly IAppKillSwitchConfigFacade _appKillSwitchConfig;

    public KillSwitchTagProvider(
        IAppKillSwitchConfigFacade appKillSwitchConfig,
        ILogger<KillSwitchTagProvider> log)
    {
        _log = log;
        _appKillSwitchConfig = appKillSwitchConfig;
    }

    public async Task<string[]> GetTopics()
    {
        try
        {
            var enabled = await _appKillSwitchConfig.GetIsEnabled();
            // When the switch is enabled, no topic is returned, and a failure to read it is logged
            // and also gives none.
            return enabled ? Array.Empty<string>() : new[] { "app-ks-off" };
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to get kill switch tag to subscribe");
            return Array.Empty<string>();
        }
    }
}
