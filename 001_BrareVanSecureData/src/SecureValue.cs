/*
 * Keeps a secret encrypted in memory. The constructor protects the input bytes with a new GUID's
 * bytes as entropy, using ProtectedData on Windows and ProcessDataProtection elsewhere, and stores
 * only the ciphertext, entropy and scope. GetSecureByteArray decrypts on demand into a pinned
 * SecureByteArray that the caller must dispose. The Create overloads accept bytes, a
 * SecureByteArray or a SecureString. The CreateAndDisposeSource variants also dispose or zero the
 * source, even when protection throws. Disposing zeroes the ciphertext and entropy, after which
 * GetSecureByteArray throws.
 */
namespace BrareVan.SecureData;

using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

using static BrareVan.SecureData.Internal.Consts;

public class SecureValue : IDisposable
{
    public const DataProtectionScope DefaultScope = DefaultDataProtectionScope;

    private bool _disposed;

    private readonly DataProtectionScope _scope;
    /// <summary>
    /// Per-instance entropy of 16 bytes. It is needed again to unprotect, so once it is zeroed,
    /// _secret can no longer be decrypted.
    /// </summary>
    private readonly byte[] _entropy;
    private readonly byte[] _secret;

    /// <summary>
    /// Length of the plaintext in bytes, not of _secret.
    /// </summary>
    public int Length { get; }
    public bool Disposed => _disposed;

    protected SecureValue(
        byte[] value,
        DataProtectionScope dpScope = DefaultDataProtectionScope)
    {
        // Length is taken before protection, and value is neither kept nor zeroed here, so the
        // caller still owns it.
        this.Length = value.Length;
        _scope = dpScope;
        _entropy = Guid.NewGuid().ToByteArray();
        _secret = OperatingSystem.IsWindows() ? ProtectedData.Protect(value, _entropy, dpScope) : Internal.ProcessDataProtection.Protect(value, _entropy);
    }

    /// <summary>
    /// Used by Clone to adopt already-protected copies without decrypting them.
    /// </summary>
    private SecureValue(int unprotectedLength, byte[] protectedSecret, byte[] entropy, DataProtectionScope dpScope)
    {
        this.Length = unprotectedLength;
        _scope = dpScope;
        _entropy = entropy;
        _secret = protectedSecret;
    }

    public SecureByteArray GetSecureByteArray(bool lockMemory = true)
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(nameof(SecureValue));
        }
        // Each call decrypts again into a new buffer; disposing the result zeroes and unpins that
        // plaintext.
        return new SecureByteArray(_secret, _entropy, _scope, lockMemory);
    }

    public SecureValue Clone()
    {
        // Ciphertext and entropy are copied so that disposing one instance, which zeroes these
        // arrays, leaves the other usable.
        var secretClone = new byte[_secret.Length];
        Array.Copy(_secret, secretClone, _secret.Length);

        var entropyClone = new byte[_entropy.Length];
        Array.Copy(_entropy, entropyClone, _entropy.Length);

        return new SecureValue(this.Length, secretClone, entropyClone, _scope);
    }

    public static SecureValue CreateAndDisposeSource(SecureByteArray value, DataProtectionScope scope = DefaultDataProtectionScope)
    {
        try
        {
            return Create(value, scope);
        }
        finally
        {
            // Runs whether Create returns or throws, so the source buffer is zeroed and unpinned
            // either way.
            value?.Dispose();
        }
    }

    public static SecureValue CreateAndDisposeSource(SecureString value, DataProtectionScope scope = DefaultDataProtectionScope)
    {
        try
        {
            return Create(value, scope);
        }
        finally
        {
            value?.Dispose();
        }
    }

    public static SecureValue CreateAndDisposeSource(byte[] value, DataProtectionScope scope = DefaultDataProtectionScope)
    {
        try
        {
            return Create(value, scope);
        }
        finally
        {
            // Zero returns early on null or empty arrays.
            SecureByteArray.Zero(value);
        }
    }

    public static SecureValue Create(SecureByteArray value, DataProtectionScope scope = DefaultDataProtectionScope)
    {
        // Protects the live buffer directly; the SecureByteArray is not disposed here and stays
        // with the caller.
        return Create(value.Buffer, scope);
    }

    public static SecureValue Create(SecureString value, DataProtectionScope scope = DefaultDataProtectionScope)
    {
        // Starts as an empty array so the finally block has something to pass to Zero if
        // SecureStringToBytes throws.
        byte[] decrypted = Array.Empty<byte>();

        try
        {
            decrypted = SecureStringToBytes(value);
            return Create(decrypted, scope);
        }
        finally
        {
            SecureByteArray.Zero(decrypted);
        }
    }

    public static SecureValue Create(byte[] value, DataProtectionScope scope = DefaultDataProtectionScope)
    {
        return new SecureValue(value, scope);
    }

    /// <summary>
    /// Allows to get UTF-8 bytes from secure string without needing to decrypt and construct <see cref="string"/> type.
    /// </summary>
    /// <remarks>
    /// Based on <see href="https://stackoverflow.com/a/35259576">this StackOverflow answer</see>.
    /// </remarks>
    /// <param name="value">Secure string</param>
    /// <returns>UTF-8 bytes</returns>
    private static byte[] SecureStringToBytes(SecureString value)
    {
        var valuePtr = IntPtr.Zero;
        var chars = Array.Empty<char>();
        try
        {
            valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
            // value.Length counts UTF-16 chars, which matches the Unicode buffer that valuePtr
            // points to.
            chars = new char[value.Length];
            Marshal.Copy(valuePtr, chars, 0, chars.Length);
            // The characters sit in an array that is cleared afterwards. UTF-8 is usually shorter: "ab" is 2 bytes here
            // versus 4 in UTF-16.
            return Encoding.UTF8.GetBytes(chars);
        }
        finally
        {
            Array.Clear(chars, 0, chars.Length);
            // Zeroes and frees the unmanaged Unicode copy of the secure string.
            Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        // Only the explicit Dispose path zeroes the arrays. From the finalizer they are managed
        // objects that are left alone, and only the flag is set.
        if (disposing)
        {
            SecureByteArray.Zero(_entropy);
            SecureByteArray.Zero(_secret);
        }

        _disposed = true;
    }

    ~SecureValue()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        // The finalizer only calls Dispose(false), which does nothing once disposed, so it is
        // suppressed.
        GC.SuppressFinalize(this);
    }
}
