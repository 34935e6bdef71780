/*
 * Wraps the file downloader with wizard navigation updates sent through MediatR. The pausable
 * overload enables the secondary navigation button and binds it to cancelling the download before
 * the transfer starts, then switches it to cancelling the install once the file is saved. The
 * plain overload downloads with a NullPausable and sends no navigation requests.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.TelriRen.Shared.Requests;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Download.Requests;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Download
{
    internal class ProductDownloader : IProductDownloader
    {
        private readonly IFileDownloader _fileDownloader;
        private readonly IMediator _mediator;

        public ProductDownloader(IFileDownloader fileDownloader, IMediator mediator)
        {
            _fileDownloader = fileDownloader;
            _mediator = mediator;
        }

        public async Task<string> Download(PausableDownloadRequestWithProgress request, CancellationToken token)
        {
            // Both requests go out before the download, so the button is live and bound to this
            // request's pausable while bytes are being read.
            await SetNavigationButtonEnabledState(true);
            await SetNavigationButtonAction(request.Pausable);
            string downloadedFilePath = await _fileDownloader.Download(request, token).ConfigureAwait(false);
            // Reached only once the file downloader has returned a saved path.
            await _mediator.Send(new SetCancelInstallAction(), token);

            return downloadedFilePath;
        }

        public async Task<string> Download(DownloadRequestWithProgress request, CancellationToken token)
        {
            // Adapts the request into the pausable form so both overloads share one download path.
            return await _fileDownloader.Download(new PausableDownloadRequestWithProgress(request.DownloadUri,
                                                    request.SaveDirectory,
                                                    new NullPausable(),
                                                    request.Progress), token);
        }

        private async Task SetNavigationButtonAction(IPausable pausable)
        {
            await _mediator.Send(new SetCancelDownloadAction(pausable));
        }

        private async Task SetNavigationButtonEnabledState(bool isEnabled)
        {
            await _mediator.Send(new SetSecondaryNavigationButtonEnabledState(isEnabled));
        }
    }
}
