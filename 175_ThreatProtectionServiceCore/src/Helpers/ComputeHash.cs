/*
 * Hashes a string with SHA-256 over its UTF-8 bytes and returns the digest as 64 lowercase hex
 * characters.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ThreatProtection.Contracts.FileProtection;

namespace ThreatProtectionService.Core.Helpers;

public class ComputeHash
{
    public static string ComputeSha256Hash(string rawData)
    {
        using SHA256 sha256Hash = SHA256.Create();

        // A null input is hashed as an empty string, so null and "" give the same result.
        byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData ?? string.Empty));

        StringBuilder builder = new StringBuilder();
        foreach (var t in bytes)
        {
            // x2 writes each byte as two lowercase hex digits, zero-padded, so 10 becomes 0a.
            builder.Append(t.ToString("x2"));
        }

        return builder.ToString();
    }
}
