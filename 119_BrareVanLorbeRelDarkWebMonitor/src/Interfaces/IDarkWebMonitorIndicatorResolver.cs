/*
 * Uses a try-style check to decide whether the status indicator should change.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Enums;

namespace BrareVan.LorbeRel.DarkWebMonitor.Interfaces;

internal interface IDarkWebMonitorIndicatorResolver
{
    /// <summary>
    /// Because newIndicator is an out parameter, it is always assigned, even when false is
    /// returned.
    /// </summary>
    bool ShouldUpdateIndicator(DarkWebMonitorStatusIndicator current, out DarkWebMonitorStatusIndicator newIndicator);
}
