using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Diagnostics;

/// <summary>
/// File helpers of the log collectors.
/// </summary>
internal static class LogFileExtensions
{
    // "lorberel-20210110-1.nwl" belongs to group "lorberel-1": the date part is dropped.
    private static readonly Regex LogFormat = new(@"^(.*)-\d{4}-?\d{2}-?\d{2}((-\w+)*)");

    public static string ExtractFileGroupName(this string fileName)
    {
        var match = LogFormat.Match(Path.GetFileNameWithoutExtension(fileName));
        return match.Success ? match.Groups[1].Value + match.Groups[2].Value : Path.GetFileNameWithoutExtension(fileName);
    }

    public static IEnumerable<FileInfo> ToFileInfo(this IEnumerable<string> files) => files.Select(file => new FileInfo(file));

    public static bool IsRecent(this FileInfo file, double hours) => (DateTime.Now - file.LastWriteTime).TotalHours < hours;

    public static IEnumerable<FileInfo> SortByMostRecentWrite(this IEnumerable<FileInfo> files) => files.OrderByDescending(f => f.LastWriteTime);

    public static string[] ToFullNames(this IEnumerable<FileInfo> files) => files.Select(f => f.FullName).ToArray();

    public static string ToReadableFileSize(this long bytes)
    {
        string[] units = ["B", "KB", "MB", "GB", "TB"];
        double size = bytes;
        var unit = 0;
        for (; size >= 1024 && unit < units.Length - 1; unit++)
        {
            size /= 1024;
        }

        return $"{size:0.##} {units[unit]}";
    }
}

/// <summary>
/// Masks the user name in "C:\Users\name\" paths of a log file, rewriting the file in place; a
/// failure is logged and the file stays as it was.
/// </summary>
internal static class Sanitizer
{
    public static string SanitizeText(this string text) => Regexes.UserProfilePathRegex().Replace(text, "$1****$2");

    public static string[] SanitizeLines(string[] lines) => lines.Select(SanitizeText).ToArray();

    public static void SanitizeLog(string file, ILogger logger, System.Text.Encoding? encoding = null)
    {
        try
        {
            encoding ??= System.Text.Encoding.UTF8;
            File.WriteAllText(file, File.ReadAllText(file, encoding).SanitizeText(), encoding);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Sanitization failed for file: [{filename}]", file);
        }
    }
}
