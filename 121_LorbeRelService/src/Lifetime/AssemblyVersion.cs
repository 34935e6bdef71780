/*
 * Supplies the entry assembly version by delegating to the sandbox assemblies cache.
 */
using BrareVan.Liberation.Configuration;

namespace LorbeRel.Service.Lifetime;

internal class AssemblyVersion : IAssemblyVersion
{
    public string EntryAssemblyVersion()
    {
        return SandboxAssembliesCache.EntryAssemblyVersion();
    }
}
