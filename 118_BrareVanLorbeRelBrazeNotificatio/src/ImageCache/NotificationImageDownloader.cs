using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Application;

namespace BrareVan.LorbeRel.BrazeNotifications.ImageCache;

/// <summary>
/// Turns a remote image URL into a local file URI, or null on any rejection or failure, so callers
/// never have to handle exceptions.
/// </summary>
internal sealed class NotificationImageDownloader(
    IHttpClientFactory httpClientFactory,
    IUrlValidator urlValidator,
    INotificationImageCachePaths cachePaths,
    ILogger<NotificationImageDownloader> logger)
    : INotificationImageDownloader
{
    // Bounded for notification use; rejected above this cap rather than cached at full size.
    internal const long MaxImageBytes = 3 * 1024 * 1024; // 3 MB
    private const int StreamCopyBufferSize = 81920; // Stream.CopyTo default buffer size
    private static readonly TimeSpan _downloadTimeout = TimeSpan.FromSeconds(15);

    public async Task<Uri?> DownloadLocalCopyAsync(Uri? remoteUrl, CancellationToken ct)
    {
        if (remoteUrl == null)
        {
            return null;
        }

        // Only the URL returned by the validator is fetched, never the raw input.
        if (!urlValidator.TryValidateTrustedUrl(remoteUrl.AbsoluteUri, out var validUrl))
        {
            logger.LogWarning("Notification image URL rejected by validator.");
            return null;
        }

        try
        {
            // Every failure, including timeout and cancellation, is logged and turned into null,
            // so a notification still shows without its image.
            return await DownloadAsync(validUrl, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            logger.LogWarning(ex, "Failed to download notification image.");
            return null;
        }
    }

    private async Task<Uri?> DownloadAsync(Uri url, CancellationToken ct)
    {
        // Linked to the caller's token so that either the caller or the 15 second limit can stop
        // the download.
        using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        timeoutCts.CancelAfter(_downloadTimeout);
        var token = timeoutCts.Token;

        using var client = httpClientFactory.CreateClient();
        // ResponseHeadersRead lets the size checks run before the body is buffered.
        using var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();

        // Cheap pre-check: trust nothing when the server declares a size above the cap.
        if (response.Content.Headers.ContentLength > MaxImageBytes)
        {
            logger.LogWarning("Notification image exceeds the {Cap} byte cap (declared {Declared}).", MaxImageBytes, response.Content.Headers.ContentLength);
            return null;
        }

        var bytes = await ReadCappedAsync(response, token).ConfigureAwait(false);
        if (bytes == null)
        {
            return null;
        }

        // The extension comes from the leading bytes, not the URL or the Content-Type header, so
        // only PNG or JPEG content is ever written.
        var extension = SniffImageType(bytes);
        if (extension == null)
        {
            logger.LogWarning("Downloaded notification image failed content validation (not a supported image).");
            return null;
        }

        return await WriteAtomicallyAsync(url, bytes, extension, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Streams the body up to <see cref="MaxImageBytes"/>, aborting the instant the cap is crossed so
    /// a body with no/absent Content-Length cannot be buffered fully into memory first.
    /// </summary>
    private async Task<byte[]?> ReadCappedAsync(HttpResponseMessage response, CancellationToken ct)
    {
        await using var stream = await response.Content.ReadAsStreamAsync(ct).ConfigureAwait(false);
        await using var buffer = new MemoryStream();
        var chunk = new byte[StreamCopyBufferSize];
        int read;
        while ((read = await stream.ReadAsync(chunk, ct).ConfigureAwait(false)) > 0)
        {
            // The check runs before each write, so the buffer never holds more than the cap; a
            // body of exactly the cap is accepted.
            if (buffer.Length + read > MaxImageBytes)
            {
                logger.LogWarning("Notification image exceeds the {Cap} byte cap while streaming.", MaxImageBytes);
                return null;
            }

            buffer.Write(chunk, 0, read);
        }

        return buffer.ToArray();
    }

    private async Task<Uri?> WriteAtomicallyAsync(Uri url, byte[] bytes, string extension, CancellationToken ct)
    {
        // The folder may have been deleted since the last download, so it is created again on
        // every write.
        Directory.CreateDirectory(cachePaths.Root);
        // The file name is the SHA-256 hex of the absolute URL, so the same URL always maps to the
        // same file and a repeat download replaces it.
        var finalPath = Path.Combine(cachePaths.Root, HashUrl(url) + "." + extension);
        var tempPath = Path.Combine(cachePaths.Root, $"{Guid.NewGuid():N}.tmp");
        // The bytes go to a unique temp file first and are then moved in, so a reader never sees a
        // half-written image under the final name.
        await File.WriteAllBytesAsync(tempPath, bytes, ct).ConfigureAwait(false);
        File.Move(tempPath, finalPath, overwrite: true);
        return new Uri(finalPath, UriKind.Absolute);
    }

    private static string HashUrl(Uri url)
        => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url.AbsoluteUri)));

    /// <summary>
    /// Magic-byte sniff covering only PNG and JPEG. Returns the file extension to use, or null when
    /// the bytes do not look like a known image — never throws and never invokes a native image
    /// decoder, since these bytes are remote and untrusted.
    /// </summary>
    private static string? SniffImageType(byte[] bytes)
        => bytes switch
        {
            [0x89, 0x50, 0x4E, 0x47, ..] => "png",
            [0xFF, 0xD8, 0xFF, ..] => "jpg",
            _ => null,
        };
}
