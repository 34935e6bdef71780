namespace LorbeRel.Infrastructure.Downloads;

/// <summary>Reads remote files (configs, templates) over HTTP(S).</summary>
public interface IFileDownloader
{
    Task<string> GetFileContentAsync(string url, CancellationToken cancellationToken);

    Task<T?> GetJsonObjectAsync<T>(string url, CancellationToken cancellationToken);
}
