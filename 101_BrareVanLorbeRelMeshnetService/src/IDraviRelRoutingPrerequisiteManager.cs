/*
 * Contract with a single operation that runs the routing prerequisite cleanup.
 */
namespace BrareVan.LorbeRel.Meshnet.Service;

public interface IDraviRelRoutingPrerequisiteManager
{
    void ExecutePrerequisiteCleanup();
}
