using System.Collections.Generic;

namespace BrareVan.TelriRen.Shared.WindowsRegistry;

public interface IRegistryManager
{
    object GetCurrentUserRegistryValue(string registryPath, string registryKey, object defaultValue = null);

    object GetLocalMachineRegistryValue(string registryPath, string registryKey, object defaultValue = null);

    object GetAnyRootRegistryValue(string registryPath, string registryKey, object defaultValue = null);

    void SetCurrentUserRegistryValue(string registryPath, string registryKey, object registryValue);

    void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue);

    List<string> GetLocalMachineSubKeyNames(string registryPath);

    List<string> GetCurrentUserSubKeyNames(string registryPath);
}
