/*
 * Holds Windows bit-flag values for native file calls, grouped by the argument they belong to:
 * object attributes, access masks, share modes, file attribute bits and open options. Flags in one
 * group are OR-ed together, e.g. FILE_READ_ATTRIBUTES | SYNCHRONIZE gives 0x00100080. Values in
 * different groups overlap, as 0x1 means list-directory access, read sharing, read-only and
 * directory open, so each constant must go only to its own parameter.
 */
namespace BrareVan.Liberation.OS.Native.PInvoke;

internal static class Consts
{
    // Windows internal/undocumented constants:
    public const int SIZE_OF_WCHAR = 2;

    // OBJECT_ATTRIBUTES.Attributes
    public const uint OBJ_CASE_INSENSITIVE = 0x00000040;

    // Access rights
    public const uint FILE_LIST_DIRECTORY = 0x00000001;
    public const uint FILE_TRAVERSE = 0x00000020;
    public const uint FILE_READ_ATTRIBUTES = 0x00000080;
    public const uint FILE_WRITE_ATTRIBUTES = 0x00000100;

    public const uint FILE_SHARE_READ = 0x00000001;
    public const uint FILE_SHARE_WRITE = 0x00000002;
    public const uint FILE_SHARE_DELETE = 0x00000004;

    public const uint FILE_ATTRIBUTE_READONLY = 0x00000001;
    public const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
    public const uint FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400;

    public const uint DELETE = 0x00010000;
    public const uint SYNCHRONIZE = 0x00100000;

    public const uint FILE_DIRECTORY_FILE = 0x00000001;
    public const uint FILE_SYNCHRONOUS_IO_NONALERT = 0x00000020;
    public const uint FILE_NON_DIRECTORY_FILE = 0x00000040;
    public const uint FILE_OPEN_FOR_BACKUP_INTENT = 0x00004000;
    public const uint FILE_OPEN_REQUIRING_OPLOCK = 0x00010000;
    public const uint FILE_OPEN_REPARSE_POINT = 0x00200000;

    // Windows constants
    public const ushort UNICODE_STRING_MAX_BYTES = ushort.MaxValue - 1;
}
