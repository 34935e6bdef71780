/*
 * Exposes one call that performs routing prerequisite cleanup.
 */
namespace LorbeRel.Service.Meshnet;

public interface IDraviRelRoutingPrerequisiteManager
{
    void ExecutePrerequisiteCleanup();
}
