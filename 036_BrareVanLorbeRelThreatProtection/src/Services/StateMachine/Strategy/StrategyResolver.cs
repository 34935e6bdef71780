using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

/// <summary>
/// The action XAction is run by the strategy XStrategy of this assembly, resolved anew for each
/// change; an action without one gets NotFoundStrategy. A user without a valid subscription gets
/// NoSubscriptionStrategy for every action.
/// </summary>
internal sealed class StrategyResolver(IServiceProvider services, IThreatProtectionAvailabilityCheck availability) : IStrategyResolver
{
    private static readonly Dictionary<string, Type> Strategies = typeof(StrategyResolver).Assembly.GetTypes()
        .Where(type => !type.IsAbstract && type.Name.EndsWith("Strategy") && typeof(IThreatProtectionStrategy).IsAssignableFrom(type))
        .ToDictionary(type => type.Name[..^"Strategy".Length]);

    public async Task<IThreatProtectionStrategy> Resolve(IThreatProtectionStateMachineAction action)
    {
        var feature = action.GetType().Name.Replace("Action", string.Empty);
        var strategy = await availability.HasValidSubscription().ConfigureAwait(false)
            ? Strategies.GetValueOrDefault(feature, typeof(NotFoundStrategy))
            : typeof(NoSubscriptionStrategy);
        return (IThreatProtectionStrategy)services.GetRequiredService(strategy);
    }
}
