/*
 * Names the two sources of a leaks update: activation or a leak count change.
 */
namespace BrareVan.LorbeRel.DarkWebMonitor.Enums;

internal enum LeaksUpdateEventSource
{
    OnActivate,
    OnLeakCountChanged,
}
