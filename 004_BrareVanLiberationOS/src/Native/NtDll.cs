/*
 * Declares raw ntdll.dll entry points for opening a file, reading and changing its information,
 * listing directory entries and closing a handle. Each returns an NTStatus instead of setting the
 * Win32 last error, so callers must test the returned status itself. Handles come back as bare
 * IntPtr values, so whoever opens one with NtOpenFile owns it and must release it with NtClose.
 * Vanara structure types are written with full names because this class's own name hides
 * Vanara.PInvoke.NtDll.
 */
using System;
using System.Runtime.InteropServices;
using Vanara.PInvoke;

namespace BrareVan.Liberation.OS.Native;

internal static class NtDll
{
    [DllImport("ntdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, SetLastError = false)]
    public static extern NTStatus NtOpenFile(
        out IntPtr fileHandle,
        uint desiredAccess,
        ref Vanara.PInvoke.NtDll.OBJECT_ATTRIBUTES objectAttributes,
        ref Vanara.PInvoke.NtDll.IO_STATUS_BLOCK ioStatusBlock,
        uint shareAccess,
        uint openOptions);

    [DllImport("ntdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, SetLastError = false)]
    public static extern NTStatus NtQueryInformationFile(
        IntPtr fileHandle,
        ref Vanara.PInvoke.NtDll.IO_STATUS_BLOCK ioStatusBlock,
        IntPtr pInfoBlock,
        uint length,
        PInvoke.FILE_INFORMATION_CLASS fileInformation);

    [DllImport("ntdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, SetLastError = false)]
    public static extern NTStatus NtSetInformationFile(
        IntPtr fileHandle,
        ref Vanara.PInvoke.NtDll.IO_STATUS_BLOCK ioStatusBlock,
        IntPtr pInfoBlock,
        uint length,
        PInvoke.FILE_INFORMATION_CLASS fileInformation);

    /// <summary>
    /// Passing zero for the event and APC arguments relies on the handle having been opened for
    /// synchronous I/O, so the call completes before returning.
    /// </summary>
    [DllImport("ntdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, SetLastError = false)]
    public static extern NTStatus NtQueryDirectoryFile(
        IntPtr fileHandle,
        IntPtr @event,
        IntPtr apcRoutine,
        IntPtr apcContext,
        ref Vanara.PInvoke.NtDll.IO_STATUS_BLOCK ioStatusBlock,
        IntPtr fileInformation,
        uint length,
        PInvoke.FILE_INFORMATION_CLASS fileInformationClass,
        bool returnSingleEntry,
        IntPtr fileName,
        bool restartScan);

    [DllImport("ntdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, SetLastError = false)]
    public static extern NTStatus NtClose(IntPtr hObject);
}
