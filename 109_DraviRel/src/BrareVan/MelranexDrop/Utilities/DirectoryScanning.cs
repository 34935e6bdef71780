/*
 * Checks a folder before it is offered for download. ScanDirectory normalizes the folder path,
 * lists every file beneath it up to one past the limit, and passes the list to Validate. Validate
 * rejects an empty list, an overflowing one, files nested too deep and reparse-point files. The
 * first error found wins, and on any error the caller gets an empty array instead of a partial
 * list.
 */
using System;
using System.IO;
using System.Linq;
using BrareVan.MelranexDrop.Core;

namespace BrareVan.MelranexDrop.Utilities;

public static class DirectoryScanning
{
    public const int MaxFilesInDirectory = 1000;
    private const int MaxAllowedDepth = 5;

    public static FolderDownloadError Validate(
        string directoryName,
        string[] containedFiles,
        int filesLimit = MaxFilesInDirectory,
        int pathDepth = MaxAllowedDepth)
    {
        if (containedFiles.Length == 0)
        {
            return FolderDownloadError.ZeroFiles;
        }
        
        // ScanDirectory takes at most filesLimit + 1 entries, so reaching exactly that count means
        // the folder holds more than the limit. With the default of 1000, a 1001st file gives
        // TooManyFiles.
        if (containedFiles.Length == filesLimit + 1)
        {
            return FolderDownloadError.TooManyFiles;
        }

        var sourcePathDepth = GetFilePathDepth(directoryName);
        foreach (var file in containedFiles)
        {
            var validationResult = ValidateFileInFolder(pathDepth, file, sourcePathDepth);
            if (validationResult.isError)
            {
                return validationResult.error;
            }
        }

        return FolderDownloadError.None;
    }

    private static (bool isError, FolderDownloadError error) ValidateFileInFolder(int pathDepth, string file, int sourcePathDepth)
    {
        // Depth is the difference in separator counts. With root "C:\a\" (2) and the default limit
        // of 5, "C:\a\1\2\3\4\f" (6, a difference of 4) passes. One more folder level gives a
        // difference of 5 and PathTooDeep.
        if (GetFilePathDepth(file) - sourcePathDepth >= pathDepth)
        {
            return (true, FolderDownloadError.PathTooDeep);
        }

        try
        {
            if (IsSymbolic(file))
            {
                return (true, FolderDownloadError.SymbolicLink);
            }
        }
        catch (PathTooLongException)
        {
           return (true, FolderDownloadError.FileNameOrPathTooLong);
        }

        return (false, FolderDownloadError.None);
    }

    private static bool IsSymbolic(string path)
    {
        var pathInfo = new FileInfo(path);
        return pathInfo.Attributes.HasFlag(FileAttributes.ReparsePoint);
    }

    public static (string[], FolderDownloadError) ScanDirectory(
        string directoryName,
        int filesLimit = MaxFilesInDirectory,
        int pathDepth = MaxAllowedDepth)
    {
        // The trailing separator makes the root's separator count match the prefix of every file
        // path, which the depth check relies on.
        if (directoryName.Last() != Path.DirectorySeparatorChar)
        {
            directoryName += Path.DirectorySeparatorChar;
        }

        if (!Directory.Exists(directoryName))
        {
            return (Array.Empty<string>(), FolderDownloadError.PathNotFound);
        }

        var directoryContents =
            Directory.EnumerateFiles(directoryName, "*.*", SearchOption.AllDirectories).Take(filesLimit + 1).ToArray();

        var validationResult = Validate(directoryName, directoryContents,filesLimit, pathDepth);
        return validationResult == FolderDownloadError.None
            ? (directoryContents, FolderDownloadError.None)
            : (Array.Empty<string>(), validationResult);
    }
    
    private static int GetFilePathDepth(string fullFilePath)
    {
        return fullFilePath.Count(c => c == Path.DirectorySeparatorChar);
    }
}
