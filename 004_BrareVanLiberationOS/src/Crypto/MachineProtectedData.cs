using System.Security.Cryptography;
using System.Text;

namespace BrareVan.Liberation.OS.Crypto;

/// <summary>
/// Provides methods for encrypting and decrypting data using the DPAPI.
/// </summary>
public static class MachineProtectedData
{
    ////
    // Data Encryption 
    ////
    /// <summary>
    /// Encrypts a UTF8-encoded string using the ProtectedData encryption.
    /// </summary>
    /// <param name="data">The data to encrypt</param>
    /// <returns>The encrypted data</returns>
    public static string Encrypt(this string data)
    {
        // Encrypt round trip: UTF-8 bytes go through DPAPI and then to Base64, and Decrypt
        // reverses these steps in the opposite order.
        var originalBytes = Encoding.UTF8.GetBytes(data);
        var encryptedBytes = Encrypt(originalBytes);

        return System.Convert.ToBase64String(encryptedBytes);
    }

    /// <summary>
    /// Decrypts a UTF8-encoded string using the ProtectedData encryption.
    /// </summary>
    /// <param name="data">The encrypted data</param>
    /// <returns>The decrypted data</returns>
    public static string Decrypt(this string data)
    {
        // Throws FormatException if the input is not valid Base64.
        var encryptedBytes = System.Convert.FromBase64String(data);
        var decryptedBytes = Decrypt(encryptedBytes);

        return Encoding.UTF8.GetString(decryptedBytes);
    }

    /// <summary>
    /// Encrypts a Byte array using the ProtectedData encryption.
    /// </summary>
    /// <param name="data">The data to encrypt</param>
    /// <returns>The encrypted data</returns>
    public static byte[] Encrypt(this byte[] data)
    {
        // DPAPI with CurrentUser scope and no entropy. Only the same Windows user can decrypt the
        // result, so it fails under another account.
        return ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser);
    }

    /// <summary>
    /// Decrypts a Byte array using the ProtectedData encryption.
    /// </summary>
    /// <param name="data">The encrypted data</param>
    /// <returns>The decrypted data</returns>
    public static byte[] Decrypt(this byte[] data)
    {
        // Throws CryptographicException when the data was protected by a different user or has
        // been altered.
        return ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser);
    }
}
