/*
 * Turns any object into a Base64 token and back. The object is serialized to UTF-8 JSON,
 * gzip-compressed, prefixed with its uncompressed length in four bytes, then Base64-encoded.
 * DecompressObject undoes these steps and expects text produced by CompressObject.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text.Json;

namespace BrareVan.LorbeRel.Notifications.Contracts;

public static class ObjectCompressor
{
    public static string CompressObject(object objectToSerialize)
    {
        var objectAsBytes = JsonSerializer.SerializeToUtf8Bytes(objectToSerialize);

        using var memoryStream = new MemoryStream();
        // leaveOpen is true, so disposing the gzip stream flushes its footer into memoryStream
        // without closing it. Reading before this block ends would miss the trailing bytes.
        using (var gzipCompression = new GZipStream(memoryStream, CompressionMode.Compress, true))
        {
            gzipCompression.Write(objectAsBytes, 0, objectAsBytes.Length);
        }

        memoryStream.Position = 0;

        var compressedBytes = new byte[memoryStream.Length];
        memoryStream.Read(compressedBytes, 0, compressedBytes.Length);

        // Layout: four length bytes, then the gzip data. For example, 100 JSON bytes compressed to
        // 60 give a 64-byte buffer and 88 Base64 characters.
        var gZipBuffer = new byte[compressedBytes.Length + 4];
        Buffer.BlockCopy(compressedBytes, 0, gZipBuffer, 4, compressedBytes.Length);
        // BitConverter uses the machine's byte order, and ToInt32 in DecompressObject reads it
        // back the same way.
        Buffer.BlockCopy(BitConverter.GetBytes(objectAsBytes.Length), 0, gZipBuffer, 0, 4);

        return Convert.ToBase64String(gZipBuffer);
    }

    public static T? DecompressObject<T>(string compressedText)
    {
        var gZipBuffer = Convert.FromBase64String(compressedText);

        using var memoryStream = new MemoryStream();
        // The first four bytes give the exact size of the decompressed JSON, which sizes the
        // output buffer.
        var dataLength = BitConverter.ToInt32(gZipBuffer, 0);
        memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

        var buffer = new byte[dataLength];

        memoryStream.Position = 0;

        using (var gzipDecompression = new GZipStream(memoryStream, CompressionMode.Decompress))
        {
            // ReadAtLeast keeps reading until the buffer is full or the stream ends, because a
            // single gzip Read may return fewer bytes.
            gzipDecompression.ReadAtLeast(buffer, buffer.Length, false);
        }

        return JsonSerializer.Deserialize<T>(buffer);
    }
}
