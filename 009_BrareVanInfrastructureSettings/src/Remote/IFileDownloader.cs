namespace BrareVan.Infrastructure.Settings.Remote;

/// <summary>
/// Content is null when the server has no such file; LastModifiedUtc is null without a Last-Modified header.
/// </summary>
public readonly record struct DownloadResult(byte[]? Content, DateTimeOffset? LastModifiedUtc);

public interface IFileDownloader
{
    Task<DownloadResult> Get(string url, CancellationToken ct);
}

/// <summary>
/// Downloads over HTTP(S); a 404 gives no content, other failures throw.
/// </summary>
public sealed class HttpFileDownloader : IFileDownloader, IDisposable
{
    private readonly HttpClient _client = new();

    public async Task<DownloadResult> Get(string url, CancellationToken ct)
    {
        using var response = await _client.GetAsync(url, ct).ConfigureAwait(false);
        if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
        {
            return new DownloadResult(null, null);
        }

        response.EnsureSuccessStatusCode();
        var content = await response.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
        return new DownloadResult(content, response.Content.Headers.LastModified?.ToUniversalTime());
    }

    public void Dispose() => _client.Dispose();
}
