using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Diagnostics.Internal;

/// <summary>
/// Finds recent log files (newest first) in a folder and joins the collectors' batches into one
/// list without duplicates or failed (empty) paths.
/// </summary>
public class LogFilesCollectionHelper(ILogger logger)
{
    public const int MaxFilesPerPattern = 3;
    public const double HoursToConsiderFileRecent = 48d;

    public string[] CollectFiles(string folder, string pattern, Func<IEnumerable<FileInfo>, IEnumerable<FileInfo>> select)
    {
        try
        {
            // A blank or missing folder yields nothing rather than an error.
            return string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder)
                ? []
                : select(DiagnosticsFiles.DirectoryEnumerator.GetFiles(folder, pattern)
                    .ToFileInfo()
                    .Where(f => f.IsRecent(HoursToConsiderFileRecent))
                    .SortByMostRecentWrite()).ToFullNames();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error collecting files from {folder} with pattern {pattern}", folder, pattern);
            return [];
        }
    }

    public string[] CombineFiles(params IEnumerable<string>[] batches)
    {
        var files = batches.SelectMany(batch => batch)
            .Where(file => !string.IsNullOrEmpty(file))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToArray();
        if (files.Length == 0)
        {
            logger.LogWarning("No log files collected!");
        }

        return files;
    }
}
