/*
 * Maps enabled feature flags to subscription topics: "MFA" when MFA is on and "refer-a-friend"
 * when refer-a-friend is on.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

#nullable enable
public class FeatureConfigTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _config;
    private readonly ILogger _log;

    public FeatureConfigTagProvider(
        IOptionsMonitor<LorbeRelFeatureConfig> config,
        ILogger<FeatureConfigTagProvider> logger)
    {
        _config = config;
        _log = logger;
    }

    public Task<string[]> GetTopics()
    {
        try
        {
            // CurrentValue is read on each call, so a configuration reload changes the topics on
            // the next call; with both flags off the result is empty.
            var featureConfig = _config.CurrentValue;
            var tags = new List<string>();

            if (featureConfig.MFAEnabled)
            {
                tags.Add("MFA");
            }

            if (featureConfig.ReferAFriendEnabled)
            {
                tags.Add("refer-a-friend");
            }

            return Task.FromResult(tags.ToArray());
        }
        catch (Exception ex)
        {
            // Any failure gives an empty topic list instead of an exception, and the error is
            // logged.
            _log.LogError(ex, "Failed to get Feature Config tags to subscribe");
            return Task.FromResult(Array.Empty<string>());
        }
    }
}
