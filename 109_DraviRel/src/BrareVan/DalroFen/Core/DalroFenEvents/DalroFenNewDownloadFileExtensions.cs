/*
 * Turns file name strings into FilePath objects and formats arrays of them for logging as quoted
 * paths joined by commas.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.DalroFen.Utilities;

namespace BrareVan.DalroFen.Core.DalroFenEvents;

internal static class DalroFenNewDownloadFileExtensions
{
    private static FilePath ToFilePath(this string fileName) => new() { FullFilePath = fileName };

    public static FilePath[] ToFilePaths(this IEnumerable<string> fileNames) =>
        fileNames.Select(ToFilePath).ToArray();

    internal static string ToLogString(this FilePath[] paths, LogLevel level) =>
        string.Join(", ", paths.Select(p => $"'{ToPathLogString(p.FullFilePath, level)}'"));

    /// <summary>
    /// At levels above Debug (Information and higher) each path is passed through FileNameToHash,
    /// so full paths are logged only at Trace or Debug.
    /// </summary>
    internal static string ToPathLogString(this string path, LogLevel level)
        => level > LogLevel.Debug ? path.FileNameToHash() : path;
}
