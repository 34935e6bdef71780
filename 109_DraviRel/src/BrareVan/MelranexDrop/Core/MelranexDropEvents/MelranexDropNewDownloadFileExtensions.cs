/*
 * Wraps file name strings in FilePath objects and renders arrays of them as one comma-separated
 * log string of quoted paths, where the log level decides for each path whether the raw path or
 * its FileNameToHash result is written.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.MelranexDrop.Utilities;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents;

public class FilePath
{
    public string FullFilePath { get; set; } = "";
}

internal static class MelranexDropNewDownloadFileExtensions {

    public static FilePath ToFilePath(this string fileName)
    {
        return new FilePath { FullFilePath = fileName };
    }

    public static FilePath[] ToFilePaths(this IEnumerable<string> fileNames)
    {
        return fileNames.Select(ToFilePath).ToArray();
    }

    internal static string ToLogString(this FilePath[] paths, LogLevel level)
    {
        // At Debug or lower, paths a and b give 'a', 'b'; an empty array gives an empty string.
        return string.Join(", ", paths.Select(p => $"'{p.FullFilePath.ToPathLogString(level)}'"));
    }

    internal static string ToPathLogString(this string path, LogLevel level)
    {
        // Above Debug, paths are hashed so the log does not show the raw file name.
        return level > LogLevel.Debug ? path.FileNameToHash() : path;
    }
}
