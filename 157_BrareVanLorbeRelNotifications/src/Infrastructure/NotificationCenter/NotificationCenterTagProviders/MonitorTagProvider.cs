/*
 * Picks the dark web monitor topic: none when the monitor pillar is enabled in feature config,
 * otherwise "dark_web_monitor_v2" or "dwm-off" depending on the user's app setting.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using BrareVan.LorbeRel.Monitor.Models;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

#nullable enable
public class MonitorTagProvider : INotificationSubscriptionTopicProvider
{
    private const string FeatureOnTag = "dark_web_monitor_v2";
    private const string FeatureOffTag = "dwm-off";
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig;

    public MonitorTagProvider(IAppSettingsManager appSettingsManager, IOptionsMonitor<MonitorFeatureConfig> featureConfig)
    {
        _appSettingsManager = appSettingsManager;
        _featureConfig = featureConfig;
    }

    public Task<string[]> GetTopics()
    {
        // This check takes precedence over the app setting, so with the pillar enabled neither tag
        // is subscribed.
        if (_featureConfig.CurrentValue.IsMonitorPillarEnabled)
        {
            return Task.FromResult(Array.Empty<string>());
        }

        // Exactly one of the two tags is returned here, and exceptions from reading the settings
        // are not caught in this method.
        return Task.FromResult((_appSettingsManager.Get().UcpDarkWebMonitorEnabled)
            ? new[] { FeatureOnTag }
            : new[] { FeatureOffTag });
    }
}
