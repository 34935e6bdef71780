namespace BrareVan.Liberation.Configuration;

public interface ISandboxAssembliesCacheProvider
{
    string ExecutablePath { get; }
    string EntryAssemblyDirectory();
    string EntryAssemblyVersion();
    Version EntryAssemblyVersionObject();
}

/// <summary>
/// Injectable view of <see cref="SandboxAssembliesCache"/>.
/// </summary>
public class SandboxAssembliesCacheProvider : ISandboxAssembliesCacheProvider
{
    public string ExecutablePath => SandboxAssembliesCache.ExecutablePath;
    public string EntryAssemblyDirectory() => SandboxAssembliesCache.EntryAssemblyDirectory();
    public string EntryAssemblyVersion() => SandboxAssembliesCache.EntryAssemblyVersion();
    public Version EntryAssemblyVersionObject() => SandboxAssembliesCache.EntryAssemblyVersionObject();
}
