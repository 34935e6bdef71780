namespace BrareVan.Liberation.OS.Native.Utils;

using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Owns a handle from NtOpenFile and closes it with NtClose. Null stands for "no parent directory".
/// </summary>
internal sealed class NtDllHandleGuard : SafeHandle
{
    public static readonly NtDllHandleGuard Null = new(IntPtr.Zero);

    public NtDllHandleGuard(IntPtr handle) : base(IntPtr.Zero, ownsHandle: true) => SetHandle(handle);

    public override bool IsInvalid => handle == IntPtr.Zero;

    protected override bool ReleaseHandle() => NtDll.NtClose(handle).Succeeded;
}

internal static class NtDllPathFormatter
{
    /// <summary>
    /// Turns a DOS path into the NT object path NtOpenFile takes without a parent handle:
    /// C:\dir becomes \??\C:\dir, \\server\share becomes \??\UNC\server\share.
    /// </summary>
    public static string FormatFullyQualifiedPath(string path)
    {
        var fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(@"\\", StringComparison.Ordinal)
            ? @"\??\UNC\" + fullPath[2..]
            : @"\??\" + fullPath;
    }
}
