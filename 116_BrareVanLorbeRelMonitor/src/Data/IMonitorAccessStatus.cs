/*
 * Three read-only flags describing the user's access to monitoring.
 */
namespace BrareVan.LorbeRel.Monitor.Data;

public interface IMonitorAccessStatus
{
    bool IsProEnabledForUser { get; }

    bool IsFeatureAvailable { get; }

    bool IsSummaryAvailable { get; }
}
