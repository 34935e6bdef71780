/*
 * Contract for product downloads with one overload for pausable progress requests and one for
 * plain progress requests; both take a cancellation token and return a string.
 */
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Download.Requests;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Download
{
    internal interface IProductDownloader
    {
        Task<string> Download(PausableDownloadRequestWithProgress request, CancellationToken token);
        Task<string> Download(DownloadRequestWithProgress request, CancellationToken token);
    }
}
