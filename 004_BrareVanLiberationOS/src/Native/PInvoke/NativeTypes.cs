using System;
using System.Runtime.InteropServices;

namespace BrareVan.Liberation.OS.Native.PInvoke;

// https://learn.microsoft.com/en-us/windows-hardware/drivers/ddi/wdm/ne-wdm-_file_information_class
internal enum FILE_INFORMATION_CLASS
{
    FileDirectoryInformation = 1,
    FileBasicInformation = 4,
    FileDispositionInformation = 13,
    FileStandardLinkInformation = 54,
}

// https://learn.microsoft.com/en-us/windows-hardware/drivers/ddi/ntifs/ns-ntifs-_file_directory_information
// The variable-length FileName follows the fixed part; its size is TypeBaseSize.
[StructLayout(LayoutKind.Sequential, Pack = 8)]
internal struct FILE_DIRECTORY_INFORMATION
{
    internal uint NextEntryOffset;
    internal uint FileIndex;
    internal long CreationTime;
    internal long LastAccessTime;
    internal long LastWriteTime;
    internal long ChangeTime;
    internal long EndOfFile;
    internal long AllocationSize;
    internal uint FileAttributes;
    internal uint FileNameLength;
}

// https://learn.microsoft.com/en-us/windows/win32/api/winbase/ns-winbase-system_power_status
[Flags]
public enum BatteryFlag : byte
{
    High = 0x01,
    Low = 0x02,
    Critical = 0x04,
    Charging = 0x08,
    NoSystemBattery = 0x80,
    Unknown = 0xFF
}

/// <summary>
/// A block of unmanaged memory that holds one T (plus any trailing bytes asked for).
/// </summary>
internal sealed class NativeStructure<T> : IDisposable where T : struct
{
    private IntPtr _ptr;

    public NativeStructure() : this(Marshal.SizeOf<T>()) { }

    public NativeStructure(int size)
    {
        _ptr = Marshal.AllocHGlobal(size);
        AllocatedSize = size;
        unsafe { new Span<byte>((void*)_ptr, size).Clear(); }
    }

    public int AllocatedSize { get; }

    public int TypeBaseSize => Marshal.SizeOf<T>();

    public bool IsNull => _ptr == IntPtr.Zero;

    public IntPtr UnsafeGetPtr() => _ptr;

    public void Unmarshal(out T value) => value = Marshal.PtrToStructure<T>(_ptr);

    public void Dispose()
    {
        if (_ptr != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(_ptr);
            _ptr = IntPtr.Zero;
        }
    }
}

internal static class NativeStructure
{
    public static NativeStructure<T> Marshal<T>(ref T value) where T : struct
    {
        var structure = new NativeStructure<T>();
        System.Runtime.InteropServices.Marshal.StructureToPtr(value, structure.UnsafeGetPtr(), false);
        return structure;
    }
}
