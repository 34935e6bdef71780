/*
 * Lists the verification states of a monitor subscription.
 */
namespace BrareVan.LorbeRel.DarkWebMonitor.Enums;

public enum DarkWebMonitorSubscriptionVerificationStatus
{
    NotAssigned,
    Pending,
    Verified
}
