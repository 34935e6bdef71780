using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.BridaLia;
using System.Security.Cryptography;
using System.Text;

namespace BrareVan.FendaTo.BridaLia.Extensions;

public static class FendaToParamsExtensions
{
    /// <summary>
    /// Null is hashed as the empty string, so null and "" give the same digest. The output is
    /// always 64 lowercase hex characters.
    /// </summary>
    public static string ComputeSha256Hash(this string? rawData)
    {
        // Create a SHA256
        using SHA256 sha256 = SHA256.Create();
        // ComputeHash - returns byte array
        byte[] bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(rawData ?? ""));

        // Convert byte array to a string
        var builder = new StringBuilder();
        foreach (byte b in bytes)
        {
            // "x2" pads each byte to two digits; 10 becomes "0a".
            builder.Append(b.ToString("x2"));
        }
        return builder.ToString();
    }
}
