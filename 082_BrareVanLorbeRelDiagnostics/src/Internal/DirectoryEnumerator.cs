/*
 * Wraps the Directory enumeration calls behind IDirectoryEnumerator. A folder that does not exist
 * yields an empty sequence instead of an exception. Only the folder's direct children are listed,
 * and they are read lazily as the caller iterates.
 */
using System.Collections.Generic;
using System.IO;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.Internal;

public class DirectoryEnumerator : IDirectoryEnumerator
{
    public IEnumerable<string> GetFolders(string folder)
    {
        if (!Directory.Exists(folder))
        {
            return [];
        }

        return Directory.EnumerateDirectories(folder);
    }

    public IEnumerable<string> GetFolders(string folder, string searchPattern)
    {
        if (!Directory.Exists(folder))
        {
            return [];
        }

        // searchPattern takes the usual * and ? wildcards, so "Log*" matches child folders whose
        // names start with "Log".
        return Directory.EnumerateDirectories(folder, searchPattern);
    }

    public IEnumerable<string> GetFiles(string folder)
    {
        if (!Directory.Exists(folder))
        {
            return [];
        }

        return Directory.EnumerateFiles(folder);
    }

    public IEnumerable<string> GetFiles(string folder, string searchPattern)
    {
        if (!Directory.Exists(folder))
        {
            return [];
        }

        return Directory.EnumerateFiles(folder, searchPattern);
    }
}
