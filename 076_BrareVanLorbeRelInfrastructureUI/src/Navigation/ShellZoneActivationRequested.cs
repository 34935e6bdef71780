/*
 * Event naming the shell zone to activate before a navigation.
 */
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

public class ShellZoneActivationRequested(string zoneId) : IBaseEvent
{
    public string ZoneId { get; } = zoneId;
}
