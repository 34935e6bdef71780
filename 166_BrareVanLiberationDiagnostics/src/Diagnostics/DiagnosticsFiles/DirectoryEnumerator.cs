/*
 * Wraps top-level file listing so that a folder that does not exist yields an empty sequence
 * instead of an exception; files are listed lazily and subfolders are not searched.
 */
using System.Collections.Generic;
using System.IO;

namespace BrareVan.Liberation.Diagnostics.Diagnostics.DiagnosticsFiles;

internal static class DirectoryEnumerator
{
    public static IEnumerable<string> GetFiles(string folder)
    {
        return Directory.Exists(folder) ? Directory.EnumerateFiles(folder) : [];
    }

    public static IEnumerable<string> GetFiles(string folder, string searchPattern)
    {
        return Directory.Exists(folder) ? Directory.EnumerateFiles(folder, searchPattern) : [];
    }
}
