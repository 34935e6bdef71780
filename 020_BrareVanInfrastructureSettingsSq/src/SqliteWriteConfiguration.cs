/*
 * Holds the directories in which settings databases may be written and checks file paths against
 * them, requiring an exact parent-directory match and refusing any symbolic link or junction along
 * the path.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BrareVan.Infrastructure.Settings.Sqlite.Ipc;

public sealed class SqliteWriteConfiguration
{
    // O(1) lookup & case-insensitive equality comparison: https://learn.microsoft.com/en-us/dotnet/standard/io/file-path-formats
    private readonly HashSet<string> _whitelist = new (StringComparer.OrdinalIgnoreCase);

    public SqliteWriteConfiguration AddWhitelistedPath(string path)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(path);
        _whitelist.Add(Normalize(path));
        return this;
    }

    /// <summary>
    /// The match is exact after normalization: with C:\data whitelisted, C:\data\a.db passes but
    /// C:\data\sub\a.db does not.
    /// </summary>
    internal bool IsWhitelistedDirectory(string? directory)
        => !string.IsNullOrEmpty(directory)
        && _whitelist.Contains(Normalize(directory));

    internal bool IsValidFilePath(string path)
        => !Path.EndsInDirectorySeparator(path)
        && !ContainsReparsePoint(path);

    private static string Normalize(string path)
        => Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));

    private static bool ContainsReparsePoint(string path)
    {
        // Walks from the path up to the root, where GetDirectoryName returns null; parts that do
        // not exist yet are skipped, so a new file can pass.
        for (string? current = path; current is not null; current = Path.GetDirectoryName(current))
        {
            if (Path.Exists(current)
                && File.GetAttributes(current).HasFlag(FileAttributes.ReparsePoint))
            {
                return true;
            }
        }
        return false;
    }
}
