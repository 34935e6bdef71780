/*
 * Derives three dark web monitor access flags from the current user's subscriptions and the live
 * feature configuration. Each property reads its sources every time it is accessed, so the flags
 * follow subscription or config changes without caching.
 */
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.DarkWebMonitor.Services
{
    internal class DarkWebMonitorAccessStatus : IDarkWebMonitorAccessStatus
    {
        private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
        private readonly ICurrentUser _currentUser;

        public DarkWebMonitorAccessStatus(IOptionsMonitor<LorbeRelFeatureConfig> featureConfig, ICurrentUser currentUser)
        {
            _featureConfig = featureConfig;
            _currentUser = currentUser;
        }

        /// <summary>
        /// Only a user with neither a dark web monitor subscription nor a VPN subscription needs an
        /// upgrade, and either subscription clears the flag.
        /// </summary>
        public bool IsProUpgradeRequired => !_currentUser.IsDarkWebMonitorSubscriptionActive()
                                            && !_currentUser.IsVpnSubscriptionActive();

        public bool IsProEnabledForUser => _currentUser.IsDarkWebMonitorSubscriptionActive();

        /// <summary>
        /// CurrentValue is read on every access, so a config reload that sets AppDeprecated hides
        /// the feature at once.
        /// </summary>
        public bool IsFeatureAvailable => !_featureConfig.CurrentValue.AppDeprecated
                                          && _currentUser.IsVpnSubscriptionActive();
    }
}
