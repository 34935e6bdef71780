/*
 * Contract for switching the DNS cache service on or off.
 */
namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

public interface IDnsCacheServiceManager
{
    void Enable();
    void Disable();
}
