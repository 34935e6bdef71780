// Stand-in for Flare.Net's updater (not served here). The feed is a JSON array of releases
// ({"version","title","description","channel","type","url","sha256"}) at the product's feed URL; here a local
// server gives it. A newer release of the channel is an update; a download is kept only when its SHA-256
// matches the feed and its Authenticode signature is valid for the product's certificate.
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using BrareVan.Validation.Certificates;
using BrareVan.Validation.FileSigning;
using Flare.Net.Internals;

namespace Flare.Net;

public enum UpdateType
{
    Normal,
    Forced
}

public class ReleaseInfo
{
    public Version Version { get; set; } = new();
    public string? Title { get; set; }
    public string? Description { get; set; }
    public string? Channel { get; set; }
    public UpdateType Type { get; set; }
    public string? Url { get; set; }
    [JsonPropertyName("sha256")]
    public string? FileHash { get; set; }
}

public class UpdateInfo : ReleaseInfo
{
    public bool UpdateAvailable { get; set; }
    public bool UpdateDownloaded { get; set; }
    public string? FilePath { get; set; }
}

public class UpdateEventArgs(UpdateInfo updateInfo) : EventArgs
{
    public UpdateInfo UpdateInfo { get; } = updateInfo;
}

public interface IFlareUpdater
{
    /// <summary>The channel's releases, newest first.</summary>
    Task<ReleaseInfo[]> GetReleasesAsync(string channel);

    Task<UpdateInfo> CheckForUpdateAsync(Version currentVersion, string channel);

    Task<UpdateInfo> DownloadUpdateAsync(CertificateInfo certificateInfo, Version currentVersion, string channel);
}

public class FlareUpdater(string feedUrl, string productName, string downloadSavePath, HttpClient httpClient) : IFlareUpdater
{
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };

    public async Task<ReleaseInfo[]> GetReleasesAsync(string channel)
    {
        var releases = await httpClient.GetFromJsonAsync<ReleaseInfo[]>(feedUrl, Options) ?? [];
        return releases.Where(r => string.Equals(r.Channel, channel, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(r => r.Version).ToArray();
    }

    public async Task<UpdateInfo> CheckForUpdateAsync(Version currentVersion, string channel)
    {
        var latest = (await GetReleasesAsync(channel)).FirstOrDefault();
        if (latest is null || latest.Version <= currentVersion)
        {
            return new UpdateInfo();
        }

        return new UpdateInfo
        {
            UpdateAvailable = true, Version = latest.Version, Title = latest.Title, Description = latest.Description,
            Channel = latest.Channel, Type = latest.Type, Url = latest.Url, FileHash = latest.FileHash
        };
    }

    /// <summary>Throws when the download's hash or signature is wrong; the file is then deleted.</summary>
    public async Task<UpdateInfo> DownloadUpdateAsync(CertificateInfo certificateInfo, Version currentVersion, string channel)
    {
        var update = await CheckForUpdateAsync(currentVersion, channel);
        if (!update.UpdateAvailable)
        {
            return update;
        }

        var filePath = Path.Combine(downloadSavePath, Path.GetFileName(new Uri(update.Url!).LocalPath));
        await new SetupDownloader(httpClient).DownloadAsync(update.Url!, filePath);

        string hash;
        await using (var file = File.OpenRead(filePath))
        {
            hash = Convert.ToHexStringLower(await SHA256.HashDataAsync(file));
        }

        if (!string.Equals(hash, update.FileHash, StringComparison.OrdinalIgnoreCase)
            || !new FileSigningValidatorAdapter().IsValid(filePath, certificateInfo))
        {
            File.Delete(filePath);
            throw new InvalidDataException($"{productName} setup {update.Version} failed its hash or signature check");
        }

        update.FilePath = filePath;
        update.UpdateDownloaded = true;
        return update;
    }
}
