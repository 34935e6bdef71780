/*
 * Writes one named value under a HKEY_LOCAL_MACHINE registry path.
 */
namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

public interface IRegistryManager
{
    void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue);
}
