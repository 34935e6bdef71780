/*
 * Enums for the monitor's status indicator and the asset kinds it tracks.
 */
namespace BrareVan.LorbeRel.DarkWebMonitor.Enums;

public enum DarkWebMonitorStatusIndicator
{
    Disabled,
    UnresolvedLeaksDetected,
    NoUnresolvedLeaksDetected
}

internal enum AssetType
{
    Email,
    Phone,
    CreditCard,
    NationalId,
    BankAccount
}
