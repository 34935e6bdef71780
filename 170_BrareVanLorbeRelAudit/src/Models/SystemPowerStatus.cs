/*
 * Whether the system is up or down in power events.
 */
namespace BrareVan.LorbeRel.Audit.Models;

public enum SystemPowerStatus
{
    Up,
    Down,
}
