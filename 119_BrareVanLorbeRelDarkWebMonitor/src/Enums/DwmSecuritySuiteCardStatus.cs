/*
 * Declares three card status values; unnumbered, they take values 0, 1 and 2.
 */
namespace BrareVan.LorbeRel.DarkWebMonitor.Enums;

internal enum DwmSecuritySuiteCardStatus
{
    Off,
    LeaksFound,
    On,
}
