using System.Text.Json;

namespace LorbeRel.Infrastructure.Downloads;

/// <summary>Downloads with one shared client; a failed status throws <see cref="HttpRequestException"/>.</summary>
public sealed class FileDownloader : IFileDownloader, IDisposable
{
    private readonly HttpClient _client = new();

    public async Task<string> GetFileContentAsync(string url, CancellationToken cancellationToken)
    {
        using var response = await _client.GetAsync(url, cancellationToken).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
    }

    public async Task<T?> GetJsonObjectAsync<T>(string url, CancellationToken cancellationToken)
    {
        var content = await GetFileContentAsync(url, cancellationToken).ConfigureAwait(false);
        return JsonSerializer.Deserialize<T>(content);
    }

    public void Dispose() => _client.Dispose();
}
