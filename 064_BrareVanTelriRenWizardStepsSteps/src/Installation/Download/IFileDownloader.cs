/*
 * Contract for downloading a file described by a pausable, progress-reporting request, honoring a
 * cancellation token and returning a string.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Download.Requests;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Download
{
    internal interface IFileDownloader
    {
        Task<string> Download(PausableDownloadRequestWithProgress request, CancellationToken token);
    }
}
