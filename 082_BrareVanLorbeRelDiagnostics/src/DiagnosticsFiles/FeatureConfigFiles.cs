/*
 * Lists the files of each configured feature config folder through IDirectoryEnumerator, joining
 * every folder's results into one sequence in the order the folders were passed.
 */
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles;

public class FeatureConfigFiles : IDiagnosticsFiles
{
    private string[] _featureConfigFolders;
    private readonly IDirectoryEnumerator _directoryEnumerator;

    public FeatureConfigFiles(IDirectoryEnumerator directoryEnumerator, params string[] featureConfigFolders)
    {
        _featureConfigFolders = featureConfigFolders;
        _directoryEnumerator = directoryEnumerator;
    }

    public async Task<IEnumerable<string>> Files()
    {
        return _featureConfigFolders.SelectMany(_directoryEnumerator.GetFiles);
    }
}
