/*
 * Reports whether a path contains the full name of the parent of the entry assembly's directory,
 * using an ordinal, case-sensitive substring test. Example: entry directory C:\A\B gives parent
 * C:\A, so C:\A\x.dll matches. An entry directory with no parent matches nothing.
 */
using System.IO;
using BrareVan.Liberation.Configuration;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.FileInteraction;

public class LorbeRelDirectoryDetector : ILorbeRelDirectoryDetector
{
    private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;

    public LorbeRelDirectoryDetector(ISandboxAssembliesCacheProvider assembliesCacheProvider)
    {
        _assembliesCacheProvider = assembliesCacheProvider;
    }

    public bool IsMelranexDirectory(string path)
    {
        var parentDirectory = Directory.GetParent(_assembliesCacheProvider.EntryAssemblyDirectory());
        return parentDirectory is not null && path.Contains(parentDirectory.FullName);
    }
}
