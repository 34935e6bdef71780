namespace BrareVan.SecureData;

using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using static BrareVan.SecureData.Internal.Consts;

/// <summary>
/// Owns a pinned plaintext buffer. Dispose zeroes it, so a reference kept to Buffer after Dispose
/// only sees zeros.
/// </summary>
public sealed class SecureByteArray : IDisposable
{
    public const DataProtectionScope DefaultScope = DefaultDataProtectionScope;

    private bool _disposed;
    private GCHandle _handle;
    private readonly uint _byteCount;
    private readonly bool _virtualLocked;
    private readonly byte[] _decryptedBuffer;

    [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory")]
    private static extern void RtlZeroMemoryWin(IntPtr ptr, UIntPtr cnt);

    [DllImport("kernel32.dll", EntryPoint = "VirtualLock")]
    private static extern bool VirtualLockWin(IntPtr lpAddress, UIntPtr dwSize);

    [DllImport("kernel32.dll", EntryPoint = "VirtualUnlock")]
    private static extern bool VirtualUnlockWin(IntPtr lpAddress, UIntPtr dwSize);

    // Off Windows the libc counterparts do the same.
    [DllImport("libc", EntryPoint = "explicit_bzero")]
    private static extern void ZeroLibc(IntPtr ptr, UIntPtr cnt);

    [DllImport("libc", EntryPoint = "mlock")]
    private static extern int LockLibc(IntPtr ptr, UIntPtr cnt);

    [DllImport("libc", EntryPoint = "munlock")]
    private static extern int UnlockLibc(IntPtr ptr, UIntPtr cnt);

    private static void RtlZeroMemory(IntPtr ptr, UIntPtr cnt)
    {
        if (OperatingSystem.IsWindows()) RtlZeroMemoryWin(ptr, cnt); else ZeroLibc(ptr, cnt);
    }

    private static bool VirtualLock(IntPtr ptr, UIntPtr cnt) => OperatingSystem.IsWindows() ? VirtualLockWin(ptr, cnt) : LockLibc(ptr, cnt) == 0;

    private static bool VirtualUnlock(IntPtr ptr, UIntPtr cnt) => OperatingSystem.IsWindows() ? VirtualUnlockWin(ptr, cnt) : UnlockLibc(ptr, cnt) == 0;

    // Internal buffer containing raw (unencrypted) data
    public byte[] Buffer => _decryptedBuffer;

    public bool Disposed => _disposed;

    public byte this[int i]
    {
        get => _decryptedBuffer[i];
        set => _decryptedBuffer[i] = value;
    }

    /// <summary>
    /// Creates new secure byte array from DPAPI-protected data.
    /// </summary>
    /// <param name="protectedData">DPAPI-protected encrypted data</param>
    /// <param name="entropy">Additional entropy used during encryption</param>
    /// <param name="scope">Data protection scope</param>
    /// <param name="lockMemory">Locks memory pages into RAM</param>
    public SecureByteArray(
        byte[] protectedData,
        byte[] entropy,
        DataProtectionScope scope = DefaultDataProtectionScope,
        bool lockMemory = true)
        : this(OperatingSystem.IsWindows() ? ProtectedData.Unprotect(protectedData, entropy, scope) : Internal.ProcessDataProtection.Unprotect(protectedData, entropy), lockMemory) {}

    /// <summary>
    /// Creates new secure byte array.
    /// </summary>
    /// <param name="length">Array length</param>
    /// <param name="lockMemory">Locks memory pages into RAM</param>
    public SecureByteArray(int length, bool lockMemory = false) : this(new byte[length], lockMemory) {}

    /// <summary>
    /// Creates new secure byte array from existing buffer.
    /// </summary>
    /// <param name="buffer">Buffer</param>
    /// <param name="lockMemory">Locks memory pages into RAM</param>
    private SecureByteArray(byte[] buffer, bool lockMemory)
    {
        _decryptedBuffer = buffer;

        int byteCount = _decryptedBuffer.Length;
        // Pinning stops the GC from moving the array, so the address passed to VirtualLock and
        // RtlZeroMemory stays valid until Free.
        _handle = GCHandle.Alloc(_decryptedBuffer, GCHandleType.Pinned);
        _byteCount = (uint)byteCount;

        var ptr = _handle.AddrOfPinnedObject();
        var cnt = new UIntPtr(_byteCount);

        if (lockMemory)
        {
            _ = VirtualLock(ptr, cnt);
            // Records that Dispose must unlock the same address and length.
            _virtualLocked = true;
        }
    }

    /// <summary>
    /// Clears secure byte array, unpins and resets virtual memory locks if they were previously set.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        // Zeroing and unlocking must happen before Free, because after that the address is no
        // longer pinned.
        var ptr = _handle.AddrOfPinnedObject();
        var cnt = new UIntPtr(_byteCount);

        RtlZeroMemory(ptr, cnt);

        if (_virtualLocked)
        {
            VirtualUnlock(ptr, cnt);
        }

        _handle.Free();

        // Set only after the native calls, so a second Dispose returns early and does not free the
        // handle twice.
        _disposed = true;
    }

    /// <summary>
    /// Creates defensive copy of byte array buffer and zeroes original version.
    /// </summary>
    /// <param name="sourceBuffer">Original version</param>
    /// <returns>Defensive copy</returns>
    public static SecureByteArray SecureCopy(byte[] sourceBuffer)
    {
        // The copy is page-locked and the source is wiped afterwards, so the plaintext then exists
        // only in the pinned copy.
        var buff = new SecureByteArray(new byte[sourceBuffer.Length], true);
        Array.Copy(sourceBuffer, buff.Buffer, sourceBuffer.Length);

        Zero(sourceBuffer);

        return buff;
    }

    /// <summary>
    /// Zeroes existing memory
    /// https://github.com/dotnet/runtime/blob/0990c139c696c306c8a46662f885f46765f33a04/src/libraries/Common/src/Interop/Windows/Kernel32/Interop.ZeroMemory.cs#L7
    /// </summary>
    /// <param name="buffer">byte[] hold memory which needs to be zeroed</param>
    public static void Zero(byte[] buffer)
    {
        // Null and empty arrays have nothing to wipe, so they return before any pinning.
        if (buffer == null || buffer.Length < 1)
        {
            return;
        }

        GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);

        // The finally unpins the array even if zeroing throws.
        try
        {
            var ptr = handle.AddrOfPinnedObject();
            var cnt = new UIntPtr((uint)buffer.Length);
            RtlZeroMemory(ptr, cnt);
        }
        finally
        {
            handle.Free();
        }
    }
}
