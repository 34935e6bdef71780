/*
 * Hashes the UTF-8 bytes of a string with SHA-1 and returns 40 lowercase hex characters.
 */
using System.Security.Cryptography;
using System.Text;

namespace BrareVan.FendaTo.Core;

public static class HashingString
{
    public static string GetHashSha1(string value) =>
        Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(value))).ToLowerInvariant();
}
