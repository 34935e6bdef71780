// Stand-in for the Windows registry (RegistryKey.OpenBaseKey works only on Windows): this installer's
// IRegistryManager over the in-memory registry in stubs/WindowsRegistry. Picked when !OperatingSystem.IsWindows().
using System.Collections.Generic;
using System.Linq;
using BrareVan.Liberation.OS.WindowsRegistry;

namespace BrareVan.TelriRen.Shared.WindowsRegistry;

public class InMemoryRegistryManagerAdapter : IRegistryManager
{
    private readonly InMemoryRegistryManager _registry = new();

    public object GetCurrentUserRegistryValue(string registryPath, string registryKey, object defaultValue = null) => _registry.GetCurrentUserRegistryValue(registryPath, registryKey, defaultValue);

    public object GetLocalMachineRegistryValue(string registryPath, string registryKey, object defaultValue = null) => _registry.GetLocalMachineRegistryValue(registryPath, registryKey, defaultValue);

    public object GetAnyRootRegistryValue(string registryPath, string registryKey, object defaultValue = null) =>
        GetCurrentUserRegistryValue(registryPath, registryKey) ?? GetLocalMachineRegistryValue(registryPath, registryKey, defaultValue);

    public void SetCurrentUserRegistryValue(string registryPath, string registryKey, object registryValue) => _registry.SetCurrentUserRegistryValue(registryPath, registryKey, registryValue);

    public void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue) => _registry.SetLocalMachineRegistryValue(registryPath, registryKey, registryValue);

    public List<string> GetLocalMachineSubKeyNames(string registryPath) => _registry.GetLocalMachineSubKeys(registryPath)?.ToList();

    public List<string> GetCurrentUserSubKeyNames(string registryPath) => _registry.GetCurrentUserSubKeys(registryPath)?.ToList();
}
