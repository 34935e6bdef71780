/*
 * Tells whether a path or an open handle is a reparse point or has more than one hard link, using
 * native file-information queries. The path overloads choose a directory or file open from
 * File.GetAttributes, run the handle checks and then dispose the handle. A failed query throws.
 */
namespace BrareVan.Liberation.OS.FileSystem;

using System.IO;
using System.Runtime.InteropServices;
using native = Native.Utils;

public static class ReparsePointDetector
{
    public static bool IsReparsePointOrHardLink(string path)
    {
        using var uncachedHandle = GetHandleToFileOrDirectory(path);
        return IsReparsePoint(uncachedHandle) || IsHardLink(uncachedHandle);
    }
    public static bool IsReparsePoint(string path)
    {
        using var uncachedHandle = GetHandleToFileOrDirectory(path);
        return IsReparsePoint(uncachedHandle);
    }
    public static bool IsHardLink(string path)
    {
        using var uncachedHandle = GetHandleToFileOrDirectory(path);
        return IsHardLink(uncachedHandle);
    }
    // Reference: https://learn.microsoft.com/en-us/windows/win32/fileio/reparse-point-tags
    internal static bool IsReparsePoint(SafeHandle handle)
    {
        native.NtDllWrapper.QueryFileBasicInformation(handle, out Native.PInvoke.FILE_BASIC_INFORMATION information).ThrowIfFailed();
        return (information.FileAttributes & (uint)FileAttributes.ReparsePoint) != 0;
    }

    // Reference: https://learn.microsoft.com/en-us/windows/win32/api/winternl/nf-winternl-ntqueryinformationfile
    internal static bool IsHardLink(SafeHandle handle)
    {
        native.NtDllWrapper.QueryFileStandardLinkInformation(handle, out Native.PInvoke.FILE_STANDARD_LINK_INFORMATION information).ThrowIfFailed();
        // A count above 1 in either field marks a hard link, so a plain file with a single link
        // returns false.
        return information.NumberOfAccessibleLinks > 1 || information.TotalNumberOfLinks > 1;
    }

    private static SafeHandle GetHandleToFileOrDirectory(string path)
    {
        // File.GetAttributes throws for a path that does not exist, before any handle is opened.
        var attributes = File.GetAttributes(path);
        bool isDir = attributes.HasFlag(FileAttributes.Directory);
        return isDir
            ? native.NtDllWrapper.OpenDirectory(native.NtDllHandleGuard.Null, native.NtDllPathFormatter.FormatFullyQualifiedPath(path), write: true)
            : native.NtDllWrapper.OpenFile(native.NtDllHandleGuard.Null, native.NtDllPathFormatter.FormatFullyQualifiedPath(path), write: true);
    }
}
