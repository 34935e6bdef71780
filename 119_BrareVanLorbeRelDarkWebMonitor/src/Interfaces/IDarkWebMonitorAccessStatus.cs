/*
 * Exposes three read-only flags: pro upgrade needed, pro enabled for the user, and feature
 * availability.
 */
namespace BrareVan.LorbeRel.DarkWebMonitor.Interfaces;

public interface IDarkWebMonitorAccessStatus
{
    bool IsProUpgradeRequired { get; }
    bool IsProEnabledForUser { get; }
    bool IsFeatureAvailable { get; }
}
