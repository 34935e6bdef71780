using BrareVan.Liberation.Configuration;
using LorbeRel.Core.Interfaces.FileInteraction;

namespace LorbeRel.Infrastructure.FileInteraction;

/// <summary>The machine-wide app folder (ProgramData\LorbeRel, or under LORBEREL_PATHS_ROOT when set).</summary>
public class DirectoryPathProvider : IDirectoryPathProvider
{
    public string GetProgramDataPath() => ApplicationPaths.ProgramData;
}
