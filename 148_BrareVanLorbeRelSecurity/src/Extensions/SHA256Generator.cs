/*
 * Extension method that hashes a string's UTF-8 bytes with SHA-256 and returns the digest through
 * ToHex; a null input makes GetBytes throw.
 */
using System.Security.Cryptography;
using System.Text;
using BrareVan.LorbeRel.Common.Extensions;

namespace BrareVan.LorbeRel.Security.Extensions;

public static class SHA256Generator
{
    public static string GetSHA256Hash(this string input)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(input);

        byte[] hash = SHA256.HashData(bytes);

        return hash.ToHex();
    }
}
