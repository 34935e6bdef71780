/*
 * Names three card states (Off, LeaksFound and On), declared in that order, so Off has the
 * underlying value zero.
 */
namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Enums;

internal enum DwmSecuritySuiteCardStatus
{
    Off,
    LeaksFound,
    On
}
