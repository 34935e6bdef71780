/*
 * Describes a folder to scan together with an optional list of file extensions to include. An
 * empty list admits every extension and a null list admits none. A plain string converts
 * implicitly into a folder that has no extension restriction.
 */
using System;
using System.Linq;

namespace BrareVan.LorbeRel.Diagnostics
{
    public struct FolderScanningFilters
    {
        public static string[] AllFiles { get; } = []; // indicate empty list - no restrictions on file types.
        public static string[] ExecutablesAndDrivers { get; } = [ ".exe", ".dll", ".cat", ".inf", ".sys" ];
    }

    public record FolderToScan
    {
        public required string Path { get; init; } = default!;
        public string[]? FilterTypes { get; init; } = FolderScanningFilters.AllFiles;

        /// <summary>
        /// The match ignores case, so ".EXE" passes the executables filter. Entries include the
        /// leading dot, so callers must pass it too.
        /// </summary>
        internal bool CanInclude(string fileExtension)
            => FilterTypes != null && (FilterTypes.Length == 0 || FilterTypes.Contains(fileExtension, StringComparer.InvariantCultureIgnoreCase));

        public static implicit operator FolderToScan(string s) =>
            new FolderToScan
            {
                Path = s,
            };
    }
}
