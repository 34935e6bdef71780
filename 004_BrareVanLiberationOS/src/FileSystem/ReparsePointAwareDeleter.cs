/*
 * Deletes files and directory trees through native NT handles without following links. A directory
 * that is a reparse point or has more than one link is removed as a single entry and is never
 * entered. Each child is opened by name relative to its parent's open handle, and each entry is
 * removed by clearing its read-only flag and setting delete disposition on that handle. Returned
 * counts include the directory itself.
 */
namespace BrareVan.Liberation.OS.FileSystem;

using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Native.PInvoke;
using Native.Utils;

public static class ReparsePointAwareDeleter
{
    /// <summary>
    /// Off Windows the native handles are not used, and the call is handed to another deleter.
    /// </summary>
    public static long DeleteDirectoryRecursively(string path)
    {
        if (!OperatingSystem.IsWindows())
        {
            return StandInDeleter.DeleteDirectoryRecursively(path);
        }

        return DeleteDirectoryRecursively(
            parentDirHandle: NtDllHandleGuard.Null,
            directoryName: NtDllPathFormatter.FormatFullyQualifiedPath(path));
    }
    /// <summary>
    /// Deletes the entry and returns true only when it is a reparse point or hard link; an ordinary
    /// directory is left untouched.
    /// </summary>
    public static bool DeleteDirectoryIfLink(string path)
    {
        using var directoryHandle = NtDllWrapper.OpenDirectory(NtDllHandleGuard.Null, NtDllPathFormatter.FormatFullyQualifiedPath(path), write: true);
        bool isLink = ReparsePointDetector.IsReparsePoint(directoryHandle) || ReparsePointDetector.IsHardLink(directoryHandle);
        if (isLink)
        {
            RemoveReadOnlyFlagAndDelete(directoryHandle);
        }
        return isLink;
    }

    public static void DeleteFile(string filePath)
    {
        using var fileHandle = NtDllWrapper.OpenFile(NtDllHandleGuard.Null, NtDllPathFormatter.FormatFullyQualifiedPath(filePath), write: true);
        RemoveReadOnlyFlagAndDelete(fileHandle);
    }

    public static bool DeleteFileIfLink(string filePath)
    {
        using var fileHandle = NtDllWrapper.OpenFile(NtDllHandleGuard.Null, NtDllPathFormatter.FormatFullyQualifiedPath(filePath), write: true);
        bool isLink = ReparsePointDetector.IsReparsePoint(fileHandle) || ReparsePointDetector.IsHardLink(fileHandle);
        if (isLink)
        {
            RemoveReadOnlyFlagAndDelete(fileHandle);
        }
        return isLink;
    }

    private static void EnumerateDirectory(SafeHandle directoryHandle, List<string> files, List<string> subDirectories)
    {
        // The buffer holds the fixed structure plus 65534 extra bytes for the entry's name, which
        // follows the structure at TypeBaseSize.
        using var nativeFileDirInfo = new NativeStructure<FILE_DIRECTORY_INFORMATION>(Marshal.SizeOf<FILE_DIRECTORY_INFORMATION>() + 65534);
        if(nativeFileDirInfo.IsNull)
        {
            return;
        }
        // The first query restarts the scan and later ones continue from there; the loop ends on
        // the first nonzero status, which includes reaching the end of the listing.
        for(bool restartScan = true; TryProcessNextFileDirEntry(directoryHandle, files, subDirectories, nativeFileDirInfo, restartScan); restartScan = false) { }
    }

    private static bool TryProcessNextFileDirEntry(SafeHandle fileDirHandle, List<string> files, List<string> subDirectories, NativeStructure<FILE_DIRECTORY_INFORMATION> nativeFileDirInfo, bool restartScan)
    {
        var qdfStatus = NtDllWrapper.QueryDirectoryFile(fileDirHandle, nativeFileDirInfo, restartScan);
        if (qdfStatus != 0)
        {
            return false;
        }
        nativeFileDirInfo.Unmarshal(out FILE_DIRECTORY_INFORMATION fileInfo);
        // FileNameLength is in bytes, so dividing by 2 gives UTF-16 characters; for example, 24
        // bytes is a 12-character name.
        int fileNameLength = (int)(fileInfo.FileNameLength / sizeof(char));
        string fileName = Marshal.PtrToStringUni(nativeFileDirInfo.UnsafeGetPtr() + nativeFileDirInfo.TypeBaseSize, fileNameLength);
        // Skipping . and .. keeps the recursion from reopening the directory itself or its parent.
        if(fileName == "." || fileName == "..")
        {
            return true;
        }
        // A linked directory also carries the Directory attribute, so it lands in subDirectories
        // and is caught by the link checks when it is opened.
        if ((fileInfo.FileAttributes & (uint)FileAttributes.Directory) != 0)
        {
            subDirectories.Add(fileName);
        }
        else
        {
            files.Add(fileName);
        }
        return true;
    }

    private static long DeleteFiles(SafeHandle parentDirHandle, List<string> files)
    {
        long removedCount = 0;
        foreach (var file in files)
        {
            using var fileHandle = NtDllWrapper.OpenFile(parentDirHandle, file, write: true);
            RemoveReadOnlyFlagAndDelete(fileHandle);
            removedCount++;
        }
        return removedCount;
    }

    private static void RemoveReadOnlyFlagAndDelete(SafeHandle fileDirHandle)
    {
        // The read-only flag is cleared first because disposition deletion is refused for
        // read-only entries; any failed status throws and stops the remaining deletions.
        NtDllWrapper.QueryFileBasicInformation(fileDirHandle, out FILE_BASIC_INFORMATION fileDirBasicInfo).ThrowIfFailed();
        fileDirBasicInfo.FileAttributes &= ~(uint)FileAttributes.ReadOnly;
        NtDllWrapper.SetFileBasicInformation(fileDirHandle, ref fileDirBasicInfo).ThrowIfFailed();
        NtDllWrapper.DeleteFileViaDispositionInformation(fileDirHandle).ThrowIfFailed();
    }

    private static long DeleteDirectoryRecursively(SafeHandle parentDirHandle, string directoryName)
    {
        using var directoryHandle = NtDllWrapper.OpenDirectory(parentDirHandle, directoryName, write: true);
        if (ReparsePointDetector.IsReparsePoint(directoryHandle))
        {
            RemoveReadOnlyFlagAndDelete(directoryHandle); // Reparse points can still be read-only
            return 1;
        }
        if (ReparsePointDetector.IsHardLink(directoryHandle))
        {
            RemoveReadOnlyFlagAndDelete(directoryHandle);
            return 1;
        }
        List<string> files = new();
        List<string> subDirectories = new();
        EnumerateDirectory(directoryHandle, files, subDirectories);
        // Files and subtrees go first so the directory is empty when its own delete is requested;
        // for example, two files and one empty subdirectory give 2 + 1 + 1 = 4.
        long removedCount = DeleteFiles(directoryHandle, files);
        foreach (var subDir in subDirectories)
        {
            removedCount += DeleteDirectoryRecursively(directoryHandle, subDir);
        }
        RemoveReadOnlyFlagAndDelete(directoryHandle);
        removedCount++;
        return removedCount;
    }
}
