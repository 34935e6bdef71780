/*
 * Starts the remote configuration downloader once startup reaches the after-init stage. It returns
 * an already completed task, so the startup sequence does not wait on anything the downloader does
 * after Start returns.
 */
using BrareVan.Infrastructure.Settings.Remote;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using System.Threading.Tasks;

namespace LorbeRel.Service.Configuration;

internal class RemoteConfigDownloaderInitializer : IAfterInit
{
    private readonly RemoteConfigurationDownloader _remoteConfigurationDownloader;

    public RemoteConfigDownloaderInitializer(RemoteConfigurationDownloader remoteConfigurationDownloader)
    {
        _remoteConfigurationDownloader = remoteConfigurationDownloader;
    }

    public Task OnAfterInit()
    {
        _remoteConfigurationDownloader.Start();
        return Task.CompletedTask;
    }
}
