/*
 * Turns the Dnscache service on or off.
 */
namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

public interface IRegistryFacade
{
    void EnableDnsCacheService();

    void DisableDnsCacheService();
}
