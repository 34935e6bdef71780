/*
 * Answers three Monitor access questions by combining the live app-deprecated flag with the
 * current user's subscription checks. Each property re-reads both on every access, so results
 * follow config reloads and subscription changes.
 */
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Monitor.Data;

internal class MonitorAccessStatus : IMonitorAccessStatus
{
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ICurrentUser _currentUser;

    public MonitorAccessStatus(IOptionsMonitor<LorbeRelFeatureConfig> featureConfig, ICurrentUser currentUser)
    {
        _featureConfig = featureConfig;
        _currentUser = currentUser;
    }

    public bool IsProEnabledForUser => _currentUser.IsMonitorProSubscriptionActive();

    /// <summary>
    /// Deprecation overrides any subscription: a deprecated app reports false even with an active
    /// VPN subscription.
    /// </summary>
    public bool IsFeatureAvailable =>
        !_featureConfig.CurrentValue.AppDeprecated && _currentUser.IsVpnSubscriptionActive();

    /// <summary>
    /// Unlike IsFeatureAvailable, a Monitor Pro subscription alone is enough here.
    /// </summary>
    public bool IsSummaryAvailable =>
        !_featureConfig.CurrentValue.AppDeprecated
        && (_currentUser.IsVpnSubscriptionActive() || _currentUser.IsMonitorProSubscriptionActive());
}
