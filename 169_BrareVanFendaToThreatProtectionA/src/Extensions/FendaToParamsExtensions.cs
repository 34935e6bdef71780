/*
 * Hashes a string into a lowercase hex SHA-256 digest, so FileScannerEvents can send file names
 * only as hashes.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace BrareVan.FendaTo.ThreatProtectionApp.Extensions
{
    public static class FendaToParamsExtensions
    {
        public static string ComputeSha256Hash(this string rawData)
        {
            using SHA256 sha256Hash = SHA256.Create();
            byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData ?? ""));
            var builder = new StringBuilder();
            foreach (byte b in bytes)
            {
                // Two hex digits per byte make the result 64 characters long, and a null input is
                // hashed as "".
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }

}
