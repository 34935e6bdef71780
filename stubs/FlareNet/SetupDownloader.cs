// Stand-in for Flare.Net's setup downloader (not served here): saves a setup file from a URL.
namespace Flare.Net.Internals;

public interface ISetupDownloader
{
    Task DownloadAsync(string url, string filePath);
}

public class SetupDownloader(HttpClient httpClient) : ISetupDownloader
{
    public async Task DownloadAsync(string url, string filePath)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(filePath)!);
        await using var source = await httpClient.GetStreamAsync(url);
        await using var target = File.Create(filePath);
        await source.CopyToAsync(target);
    }
}
