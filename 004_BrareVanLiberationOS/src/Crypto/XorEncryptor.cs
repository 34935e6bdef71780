using System;
using System.Text;

namespace BrareVan.Liberation.OS.Crypto;

/// <summary>
/// Repeating-key XOR. Encrypt and Decrypt are the same operation, so applying Transform twice with
/// the same key gives back the input.
/// </summary>
public static class XorEncryptor
{
    /// <summary>
    /// Encrypts text using a XOR key and returns the encrypted data.
    /// XOR encryption is a symmetric algorithm so the data can be decrypted with the same key.
    /// </summary>
    /// <param name="data">Raw data to encrypt</param>
    /// <param name="xorKey">XOR key to use when encrypting</param>
    /// <param name="overwrite">If true, <paramref name="data"/> is overwritten with the encrypted data.</param>
    /// <returns>Encrypted data</returns>
    /// <exception cref="ArgumentException">The XOR key is null or empty.</exception>
    /// <exception cref="ArgumentNullException">The data to encrypt was <see langword="null"/></exception>
    public static byte[] Encrypt(byte[] data, string xorKey, bool overwrite = false)
        => Transform(data, xorKey, overwrite);

    /// <summary>
    /// Decrypts the XOR encrypted data.
    /// </summary>
    /// <param name="data">XOR encrypted data to decrypt</param>
    /// <param name="xorKey">XOR key to use when decrypting</param>
    /// <param name="overwrite">If true, <paramref name="data"/> is overwritten with the decrypted data.</param>
    /// <returns>Decrypted data</returns>
    /// <remarks>
    /// The decrypted data will be in the same format as data passed to the encryptor. This means that the encoding of
    /// the raw string passed to <see cref="Encrypt(byte[], string, bool)"/> will be the same encoding of the data returned here,
    /// </remarks>
    /// <exception cref="ArgumentException">The XOR key is null or empty.</exception>
    /// <exception cref="ArgumentNullException">The data to encrypt was <see langword="null"/></exception>
    public static byte[] Decrypt(byte[] data, string xorKey, bool overwrite = false)
        => Transform(data, xorKey, overwrite);

    /// <summary>
    /// Encrypts text using a XOR key and returns the encrypted data.
    /// XOR encryption is a symmetric algorithm so the data can be decrypted with the same key.
    /// The encoding used for the encryption is UTF8.
    /// </summary>
    /// <param name="text">Text to encrypt</param>
    /// <param name="xorKey">XOR key to use when encrypting</param>
    /// <returns>Encrypted data</returns>
    /// <exception cref="ArgumentException">The XOR key is null or empty.</exception>
    /// <exception cref="ArgumentNullException">The data to encrypt was <see langword="null"/>.</exception>
    public static byte[] EncryptString(string text, string xorKey)
    {
        // A null text throws ArgumentNullException here from GetBytes, before the key is checked.
        byte[] data = Encoding.UTF8.GetBytes(text);
        return Encrypt(data, xorKey);
    }

    /// <summary>
    /// Decrypts XOR encrypted data.
    /// The encoding used for the decryption of the data is UTF8.
    /// </summary>
    /// <param name="text">XOR encrypted data to decrypt</param>
    /// <param name="xorKey">XOR key to use when decrypting</param>
    /// <returns>Decrypted data</returns>
    /// <exception cref="ArgumentException">The XOR key is null or empty.</exception>
    /// <exception cref="ArgumentNullException">The data to decrypt was <see langword="null"/>.</exception>
    public static string DecryptString(byte[] text, string xorKey)
    {
        byte[] data = Decrypt(text, xorKey);
        // Invalid UTF-8 sequences, for example after decrypting with the wrong key, become
        // replacement characters instead of throwing.
        return Encoding.UTF8.GetString(data);
    }

    /// <summary>
    /// Transforms the given text by XOR encrypting/decrypting it.
    /// </summary>
    /// <param name="data">The data to in/decrypt.</param>
    /// <param name="xorKey">The XOR key.</param>
    /// <param name="overwrite">If true, the text is overwritten with the encrypted/decrypted data</param>
    /// <returns>The encrypted/decrypted data</returns>
    /// <exception cref="ArgumentException">The XOR key is null or empty.</exception>
    /// <exception cref="ArgumentNullException">The data to transform was <see langword="null"/>.</exception>
    private static byte[] Transform(byte[] data, string xorKey, bool overwrite)
    {
        // Data is validated before the key, so when both are bad, ArgumentNullException is the one
        // thrown.
        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        if (string.IsNullOrEmpty(xorKey))
        {
            throw new ArgumentException("XOR key must not be null or an empty string.", nameof(xorKey));
        }

        // Allocate new memory if we isn't instructed to overwrite.
        byte[] encrypted = overwrite ? data : new byte[data.Length];

        // Encrypt the text bytes with the key.
        int keyIndex = 0;
        for (int i = 0; i < data.Length; i++)
        {
            // Only the low byte of each UTF-16 key char is used, so key chars above 0xFF lose
            // their high byte. Example: 0x41 ^ 'K'(0x4B) = 0x0A.
            encrypted[i] = (byte)(data[i] ^ xorKey[keyIndex]);

            // Ensure the key index doesn't go out of bounds for the XOR key string.
            keyIndex = keyIndex == xorKey.Length - 1
                            ? 0
                            : keyIndex + 1;
        }

        // Return the encrypted bytes.
        return encrypted;
    }
}
