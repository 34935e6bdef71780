/*
 * Asynchronous notifications with one call for each update outcome, from no updates through
 * download and install results. Three install outcomes pass the installer exit code, and the found
 * and ready calls return reply messages.
 */
using System.Threading.Tasks;
using Flare.Net;
using BrareVan.Communication.UpdateService.Data.Json;

namespace UpdaterWindowsService.Interfaces
{
    internal interface IProductNotifier
    {
        Task NoUpdatesFound();

        Task AppShutdownRequired(UpdateInfo updateInfo);

        Task SystemRebootRequired(UpdateInfo updateInfo, int exitCode);

        Task UpdatesInstalled(UpdateInfo updateInfo, int exitCode);

        Task UpdatesFailedToInstall(UpdateInfo updateInfo, int exitCode);

        Task UpdatesFailedToDownload();

        Task<UpdateFoundMessage> UpdatesFound(UpdateInfo ui);

        Task<UpdateDownloadedMessage> UpdatesReady(UpdateInfo ui);
    }
}
