using BrareVan.Liberation.OS.WindowsRegistry;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using Microsoft.Win32;

namespace LorbeRel.Infrastructure.WindowsRegistry;

/// <summary> The users whose hives are loaded: the SID-named keys under HKEY_USERS (S-1-5-21-* are real accounts, "_Classes" keys left out). </summary>
public class WindowsUserRepository(IRegistryManager registryManager) : IWindowsUserRepository
{
    public IEnumerable<string> GetAllWindowsUsersSIDs() =>
        registryManager.GetSubKeys(Registry.Users, string.Empty)
            .Where(k => k.StartsWith("S-1-5-21-", StringComparison.Ordinal) && !k.EndsWith("_Classes", StringComparison.Ordinal))
            .ToList();
}
