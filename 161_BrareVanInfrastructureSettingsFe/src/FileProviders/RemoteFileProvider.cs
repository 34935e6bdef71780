/*
 * Serves named files from a remote base address: each request joins the base with the file name,
 * hands that to the injected downloader and repackages the returned content and last-modified
 * time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using FeatureConfig.Abstractions.Contracts;
using BrareVan.Infrastructure.Settings.Remote;

namespace BrareVan.Infrastructure.Settings.FeatureConfig.FileProviders;

internal class RemoteFileProvider : IFileProvider
{
    private readonly string _endpointBase;
    private readonly IFileDownloader _fileDownloader;

    public RemoteFileProvider(string endpointBase, IFileDownloader fileDownloader)
    {
        // A slash is added only when missing, so base "cfg" and file "a.json" give "cfg/a.json"
        // rather than "cfga.json".
        _endpointBase = endpointBase.EndsWith("/", StringComparison.OrdinalIgnoreCase)
            ? endpointBase
            : endpointBase + "/";
        _fileDownloader = fileDownloader;
    }

    public async Task<FileDownloadResult> GetAsync(string fileName, CancellationToken ct)
    {
        // The file name is appended as given, without escaping.
        DownloadResult result = await _fileDownloader.Get(_endpointBase + fileName, ct);
        return new FileDownloadResult(result.Content, result.LastModifiedUtc);
    }
}
