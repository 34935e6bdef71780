/*
 * Checks whether a path exists and opens it in Windows Explorer. The item is selected unless the
 * path is the downloads folder itself, which is opened directly.
 */
using System.Diagnostics;
using System.IO;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Utilities;

internal static class DropFileUtilities
{
    internal static bool PathExists(this string? path)
    {
        return !string.IsNullOrEmpty(path)
            && (File.Exists(path) || Directory.Exists(path));
    }
    
    internal static void NavigateAndSelectWhen(this string? path, bool isSelected)
    {
        // The path is forwarded as non-null; a null value would reach Path.GetFullPath, which
        // throws.
        PathNavigator.NavigateToSelectedPath(path!, isSelected);
    }
}

internal static class PathNavigator
{
    private const string ExplorerExe = "explorer.exe";

    public static void NavigateToSelectedPath(string fullPath, bool isSelected = true)
    {
        if (IsFullPathSameAsDownloadsFolder(fullPath))
        {
            ExploreToLocation(fullPath);
            return;
        }

        if (isSelected)
        {
            ExploreToLocationAndSelect(fullPath);
        }
        else
        {
            ExploreToLocation(fullPath);
        }
    }

    private static void ExploreToLocationAndSelect(string filePath)
    {
        MelranexDrop.Utilities.KnownFolders.ExploreToLocation(filePath);
    }

    public static void ExploreToLocation(string filePath)
    {
        // Quoting keeps a path with spaces as one argument.
        Process.Start(ExplorerExe, $"\"{filePath}\"");
    }

    private static bool IsFullPathSameAsDownloadsFolder(string fullPath)
    {
        var mappedFolder = Path.GetFullPath(fullPath);
        var downloadsFolder = Path.GetFullPath(MelranexDrop.Utilities.KnownFolders.DownloadsFolder);

        // Both sides are expanded to full paths and stripped of trailing backslashes, so
        // "C:\Data\Downloads\" and "c:\data\downloads" compare equal under the case-insensitive
        // check.
        return string.Equals(mappedFolder.TrimEnd('\\'), downloadsFolder.TrimEnd('\\'), StringComparison.InvariantCultureIgnoreCase);
    }
}
