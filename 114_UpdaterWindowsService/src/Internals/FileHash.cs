/*
 * Produces the SHA-256 of a stream as lowercase hex. For example, the 32 hash bytes become a
 * 64-character string once BitConverter's dashes are removed.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace UpdaterWindowsService.Internals;

internal static class FileHash
{
    public static string ComputeSha256(Stream stream)
    {
        // Rewinding before and after hashing lets a caller pass a stream it has already read and
        // use it again afterwards. A non-seekable stream is hashed from its current position.
        if (stream.CanSeek)
        {
            stream.Position = 0;
        }

        using var sha256 = SHA256.Create();
        var hash = sha256.ComputeHash(stream);

        if (stream.CanSeek)
        {
            stream.Position = 0;
        }

        return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
    }
}
