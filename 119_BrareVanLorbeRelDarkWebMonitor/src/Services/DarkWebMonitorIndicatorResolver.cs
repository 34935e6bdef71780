/*
 * Maps the manager's current state to a status indicator and reports whether it differs from the
 * indicator the caller already has. A state that is not enabled gives Disabled. Otherwise the
 * unresolved breach count chooses between leaks detected and none detected.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;

namespace BrareVan.LorbeRel.DarkWebMonitor.Services
{
    internal class DarkWebMonitorIndicatorResolver : IDarkWebMonitorIndicatorResolver
    {
        private readonly IDarkWebMonitorManager _darkWebMonitorManager;

        public DarkWebMonitorIndicatorResolver(IDarkWebMonitorManager darkWebMonitorManager)
        {
            _darkWebMonitorManager = darkWebMonitorManager;
        }

        public bool ShouldUpdateIndicator(DarkWebMonitorStatusIndicator current,
                                          out DarkWebMonitorStatusIndicator newIndicator)
        {
            // Comparing with true makes a null EffectiveIsEnabled count as disabled, and a missing
            // summary counts as zero breaches. For example, enabled with 3 unresolved breaches
            // gives UnresolvedLeaksDetected.
            newIndicator = AssessEffectiveStatusIndicator(
                _darkWebMonitorManager.CurrentState.EffectiveIsEnabled == true,
                _darkWebMonitorManager.CurrentState.Summary?.TotalUnresolvedBreaches ?? 0);
            return newIndicator != current;
        }

        private static DarkWebMonitorStatusIndicator AssessEffectiveStatusIndicator(bool effectiveIsEnabledState, int unresolvedLeaksCount)
        {
            if (effectiveIsEnabledState)
            {
                return GetDarkWebMonitorStatusIndicator(unresolvedLeaksCount);
            }

            return DarkWebMonitorStatusIndicator.Disabled;
        }

        private static DarkWebMonitorStatusIndicator GetDarkWebMonitorStatusIndicator(int unresolvedLeaksCount)
        {
            // A count of zero or less, including a negative value, maps to
            // NoUnresolvedLeaksDetected.
            return unresolvedLeaksCount <= 0
                ? DarkWebMonitorStatusIndicator.NoUnresolvedLeaksDetected
                : DarkWebMonitorStatusIndicator.UnresolvedLeaksDetected;
        }
    }
}
