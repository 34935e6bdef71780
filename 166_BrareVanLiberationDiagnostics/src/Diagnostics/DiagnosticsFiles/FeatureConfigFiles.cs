/*
 * Supplies every file directly inside the feature-configs folder as a diagnostics file, or nothing
 * if that folder is absent; subfolders are not searched.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.Liberation.Diagnostics.Diagnostics.DiagnosticsFiles;

public class FeatureConfigFiles : IDiagnosticsFiles
{
    private readonly string featureConfigsFolder;

    public FeatureConfigFiles(string featureConfigsFolder)
    {
        this.featureConfigsFolder = featureConfigsFolder;
    }

    public async Task<IEnumerable<string>> Files() => DirectoryEnumerator.GetFiles(featureConfigsFolder);
}
