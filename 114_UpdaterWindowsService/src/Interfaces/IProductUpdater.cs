/*
 * The update steps in order (latest release, check, download, install), with the first three
 * taking an optional channel and able to return null.
 */
using System.Threading.Tasks;
using Flare.Net;
using UpdaterWindowsService.Data;

namespace UpdaterWindowsService.Interfaces
{
    public interface IProductUpdater
    {
        Task<ReleaseInfo?> GetLatestRelease(string? updateChannel = null);

        Task<UpdateInfo?> CheckForUpdates(string? updateChannel = null);

        Task<UpdateInfo?> DownloadUpdates(string? updateChannel = null);

        Task<InstallUpdatesResult> InstallUpdates(UpdateInfo ui);
    }
}
