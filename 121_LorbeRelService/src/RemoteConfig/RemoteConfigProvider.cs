/*
 * Downloads the remote configuration as a JSON string dictionary from the location in
 * ConstResources and wraps it in a ConfigResponse.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Service.RemoteConfig;

public class RemoteConfigProvider : IRemoteConfigProvider
{
    private readonly IFileDownloader _fileDownload;
    private readonly string _remoteConfigLocation;

    public RemoteConfigProvider(IFileDownloader fileDownload)
    {
        _fileDownload = fileDownload;
        _remoteConfigLocation = ConstResources.RemoteSettingsLocation;
    }

    public async Task<ConfigResponse> GetRemoteConfigAsync()
    {
        var remoteConfig = await _fileDownload.GetJsonObjectAsync<System.Collections.Generic.Dictionary<string, string>>(_remoteConfigLocation, default);
        // A null download result becomes a null Configuration, replacing the empty default;
        // CdnBasedConfigManager treats that as a failed download.
        return new ConfigResponse() { Configuration = remoteConfig };
    }
}
