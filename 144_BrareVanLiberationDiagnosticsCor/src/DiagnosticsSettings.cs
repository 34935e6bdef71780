/*
 * Plain mutable settings holding flags and paths, with no logic of its own.
 */
namespace BrareVan.Liberation.Diagnostics.Core
{
    public class DiagnosticsSettings
    {
        public bool IncludeInstalledApps { get; set; }
        public string SettingsBasePath { get; set; }
        /// <summary>
        /// Starts as an empty array rather than null, until a caller assigns another.
        /// </summary>
        public string[] FoldersPaths { get; set; } = [];
        public bool EnumerateSubFolders { get; set; }
    }
}
