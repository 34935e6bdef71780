using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Notifications;

/// <summary>
/// Adds the "tp-off" topic while Threat Protection is not set or network-only, the states on which
/// <see cref="Services.Mqtt.ThreatProtectionMqttSubscriber"/> resubscribes.
/// </summary>
internal class ThreatProtectionTagProvider(ThreatProtectionFeatureStates featureStates)
    : INotificationSubscriptionTopicProvider
{
    private const string OffTag = "tp-off";

    public Task<string[]> GetTopics() =>
        Task.FromResult(featureStates.ThreatProtectionState is TpFeatureRunState.NotSet or TpFeatureRunState.NwOnly
            ? new[] { OffTag }
            : Array.Empty<string>());
}
