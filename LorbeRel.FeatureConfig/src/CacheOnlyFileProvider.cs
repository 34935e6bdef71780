using FeatureConfig.Abstractions;
using FeatureConfig.Abstractions.Contracts;

namespace LorbeRel.FeatureConfig;

/// <summary>
/// Downloads nothing, so feature configs are read from the file-backed cache, which the feature config downloader fills.
/// </summary>
public sealed class CacheOnlyFileProvider : IFileProvider
{
    public Task<FileDownloadResult> GetAsync(string fileName, CancellationToken ct) => Task.FromResult(new FileDownloadResult(null, null));
}
