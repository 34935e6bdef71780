/*
 * Hashes a string's UTF-8 bytes with SHA-256 and returns the digest as formatted by the ToHex
 * extension.
 */
using System.Security.Cryptography;
using System.Text;
using BrareVan.LorbeRel.Common.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

public static class HashExtensions
{
    public static string GetSha256Hash(string text)
    {
        return SHA256
            .HashData(Encoding.UTF8.GetBytes(text))
            .ToHex();
    }
}
