/*
 * Thin wrappers over native NT file calls that open files and directories relative to a parent
 * handle and then read or change their metadata. OpenFile and OpenDirectory build
 * OBJECT_ATTRIBUTES through InitializeObjectAttributes, free the name buffer it allocates, throw
 * on failure and return a guarded handle. The query, set and delete helpers take such a handle and
 * return the raw NTSTATUS for the caller to check.
 */
namespace BrareVan.Liberation.OS.Native.Utils;

using System;
using System.Runtime.InteropServices;
using BrareVan.Liberation.OS.Native.PInvoke;
using Vanara.PInvoke;
using NtDll = BrareVan.Liberation.OS.Native.NtDll;

internal static class NtDllWrapper
{
    /// <summary>
    /// Object attribute flag that makes the name lookup ignore case.
    /// </summary>
    private const uint ObjCaseInsensitive = 0x00000040;

    /// <summary>
    /// Create-option flags passed as the last NtOpenFile argument.
    /// </summary>
    private const uint FileDirectoryFile = 0x00000001;
    private const uint FileSynchronousIoNonAlert = 0x00000020;
    private const uint FileNonDirectoryFile = 0x00000040;
    private const uint FileOpenForBackupIntent = 0x00004000;
    private const uint FileOpenRequiringOplock = 0x00010000;
    private const uint FileOpenReparsePoint = 0x00200000;

    /// <summary>
    /// Access-right flags that the open methods combine into the desired access mask.
    /// </summary>
    private const uint FileListDirectory = 0x00000001;
    private const uint FileTraverse = 0x00000020;
    private const uint FileReadAttributes = 0x00000080;
    private const uint FileWriteAttributes = 0x00000100;
    private const uint Delete = 0x00010000;
    private const uint Synchronize = 0x00100000;

    /// <summary>
    /// Read, write and delete sharing together (1 | 2 | 4 = 7), so other openers of the same file
    /// are not blocked.
    /// </summary>
    private const uint FileShareReadWriteDelete = 0x00000007;

    public static void InitializeObjectAttributes(out Vanara.PInvoke.NtDll.OBJECT_ATTRIBUTES objectAttributes,
                                                  ref Vanara.PInvoke.NtDll.UNICODE_STRING name,
                                                  uint attributes,
                                                  SafeHandle rootDirectory)
    {
        // The attributes structure needs a pointer to the name, so a copy goes into unmanaged
        // memory; the caller must free objectName after the native call, as both open methods do.
        var objName = Marshal.AllocHGlobal(Marshal.SizeOf(name));
        Marshal.StructureToPtr(name, objName, false);

        // Only the raw parent handle is stored, so hParentDir must stay open until the call using
        // these attributes returns; the object name is resolved relative to that directory.
        objectAttributes = new Vanara.PInvoke.NtDll.OBJECT_ATTRIBUTES
        {
            length = (uint)Marshal.SizeOf<Vanara.PInvoke.NtDll.OBJECT_ATTRIBUTES>(),
            rootDirectory = rootDirectory.DangerousGetHandle(),
            attributes = attributes,
            objectName = objName,

            // Use if we need to security hardening.
            securityDescriptor = IntPtr.Zero,
            securityQualityOfService = IntPtr.Zero,
        };
    }

    public static SafeHandle OpenFile(SafeHandle hParentDir, string fileName, bool write, bool requestOpLock = false)
    {
        var ioStatus = new Vanara.PInvoke.NtDll.IO_STATUS_BLOCK();
        var name = new Vanara.PInvoke.NtDll.UNICODE_STRING();
        Vanara.PInvoke.NtDll.RtlInitUnicodeString(ref name, fileName);

        InitializeObjectAttributes(out var objAttributes, ref name, ObjCaseInsensitive, hParentDir);

        // Opens a reparse point itself rather than its target, refuses directories and asks for
        // backup intent; synchronous non-alertable I/O is why Synchronize is in the access mask.
        var flagsAndAttributes = FileSynchronousIoNonAlert |
                                 FileNonDirectoryFile |
                                 FileOpenForBackupIntent |
                                 FileOpenReparsePoint;

        if (requestOpLock)
        {
            flagsAndAttributes |= FileOpenRequiringOplock;
        }

        // Write access adds Delete and FileWriteAttributes, which
        // DeleteFileViaDispositionInformation and SetFileBasicInformation need; read-only handles
        // cannot be used with either.
        var status = NtDll.NtOpenFile(out var hNativeFile,
            Synchronize | FileReadAttributes | (write ? Delete | FileWriteAttributes : 0),
            ref objAttributes,
            ref ioStatus,
            FileShareReadWriteDelete,
            flagsAndAttributes);

        // The name copy is freed before ThrowIfFailed so that a failed open does not leak it.
        Marshal.FreeHGlobal(objAttributes.objectName);
        status.ThrowIfFailed();
        // The caller owns the returned wrapper and should dispose it.
        return new NtDllHandleGuard(hNativeFile);
    }

    public static SafeHandle OpenDirectory(SafeHandle hParentDir, string dirName, bool write, bool requestOpLock = false)
    {
        var ioStatus = new Vanara.PInvoke.NtDll.IO_STATUS_BLOCK();

        var name = new Vanara.PInvoke.NtDll.UNICODE_STRING();
        Vanara.PInvoke.NtDll.RtlInitUnicodeString(ref name, dirName);

        InitializeObjectAttributes(out var objAttributes, ref name, ObjCaseInsensitive, hParentDir);

        // FileDirectoryFile makes the open fail when the name is not a directory.
        var flagsAndAttributes = FileSynchronousIoNonAlert |
                                 FileDirectoryFile |
                                 FileOpenForBackupIntent |
                                 FileOpenReparsePoint;

        if (requestOpLock)
        {
            flagsAndAttributes |= FileOpenRequiringOplock;
        }

        // FileListDirectory in this mask is the right QueryDirectoryFile needs on the returned
        // handle.
        var status = NtDll.NtOpenFile(out var hNativeDir,
                Synchronize | FileReadAttributes | FileTraverse | FileListDirectory | (write ? Delete | FileWriteAttributes : 0),
                ref objAttributes,
                ref ioStatus,
                FileShareReadWriteDelete,
                flagsAndAttributes);

        Marshal.FreeHGlobal(objAttributes.objectName);
        status.ThrowIfFailed();
        return new NtDllHandleGuard(hNativeDir);
    }

    public static NTStatus QueryFileBasicInformation(SafeHandle hFile, out FILE_BASIC_INFORMATION fileBasicInfo)
    {
        var ioStatus = new Vanara.PInvoke.NtDll.IO_STATUS_BLOCK();

        using var pStruct = new NativeStructure<FILE_BASIC_INFORMATION>();
        {
            var status = NtDll.NtQueryInformationFile(hFile.DangerousGetHandle(),
                            ref ioStatus,
                            pStruct.UnsafeGetPtr(),
                            (uint)pStruct.AllocatedSize,
                            FILE_INFORMATION_CLASS.FileBasicInformation);

            // The buffer is unmarshalled whatever the status, so fileBasicInfo is meaningful only
            // when the returned status is a success.
            pStruct.Unmarshal(out fileBasicInfo);

            return status;
        }
    }

    public static NTStatus QueryFileStandardLinkInformation(SafeHandle hFile, out FILE_STANDARD_LINK_INFORMATION fileStandardLinkInformation)
    {
        var ioStatus = new Vanara.PInvoke.NtDll.IO_STATUS_BLOCK();

        using var pStruct = new NativeStructure<FILE_STANDARD_LINK_INFORMATION>();
        {
            var status = NtDll.NtQueryInformationFile(hFile.DangerousGetHandle(),
                            ref ioStatus,
                            pStruct.UnsafeGetPtr(),
                            (uint)pStruct.AllocatedSize,
                            FILE_INFORMATION_CLASS.FileStandardLinkInformation);

            // As in QueryFileBasicInformation, check the returned status before trusting the link
            // information.
            pStruct.Unmarshal(out fileStandardLinkInformation);

            return status;
        }
    }

    /// <summary>
    /// Needs a handle opened with write = true, since setting basic information requires
    /// FileWriteAttributes.
    /// </summary>
    public static NTStatus SetFileBasicInformation(SafeHandle hFile, ref FILE_BASIC_INFORMATION fileBasicInfo)
    {
        var ioStatus = new Vanara.PInvoke.NtDll.IO_STATUS_BLOCK();

        using var pStruct = NativeStructure.Marshal(ref fileBasicInfo);
        {
            return NtDll.NtSetInformationFile(hFile.DangerousGetHandle(),
                        ref ioStatus,
                        pStruct.UnsafeGetPtr(),
                        (uint)pStruct.AllocatedSize,
                        FILE_INFORMATION_CLASS.FileBasicInformation);
        }
    }

    /// <summary>
    /// Marks the file for deletion, which happens once every handle to it is closed; the handle
    /// must come from an open with write = true so that it holds the Delete right.
    /// </summary>
    public static NTStatus DeleteFileViaDispositionInformation(SafeHandle hFile)
    {
        var ioStatus = new Vanara.PInvoke.NtDll.IO_STATUS_BLOCK();

        var disposition = new FILE_DISPOSITION_INFORMATION { DeleteFile = true };
        using var pStruct = NativeStructure.Marshal(ref disposition);
        {
            return NtDll.NtSetInformationFile(hFile.DangerousGetHandle(),
                        ref ioStatus,
                        pStruct.UnsafeGetPtr(),
                        (uint)pStruct.AllocatedSize,
                        FILE_INFORMATION_CLASS.FileDispositionInformation);
        }
    }

    /// <summary>
    /// Returns one entry per call (ReturnSingleEntry is true) with no name filter. restartScan =
    /// true starts again from the first entry, and false continues after the last entry returned.
    /// fileDirInfo must be large enough for the entry together with its name.
    /// </summary>
    public static NTStatus QueryDirectoryFile(SafeHandle hDir, NativeStructure<FILE_DIRECTORY_INFORMATION> fileDirInfo, bool restartScan)
    {
        var ioStatus = new Vanara.PInvoke.NtDll.IO_STATUS_BLOCK();

        return NtDll.NtQueryDirectoryFile(hDir.DangerousGetHandle(),
                    IntPtr.Zero,
                    IntPtr.Zero,
                    IntPtr.Zero,
                    ref ioStatus,
                    fileDirInfo.UnsafeGetPtr(),
                    (uint)fileDirInfo.AllocatedSize,
                    FILE_INFORMATION_CLASS.FileDirectoryInformation,
                    true,
                    IntPtr.Zero,
                    restartScan);
    }
}
