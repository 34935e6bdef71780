/*
 * Handles a CancelDownload request by pausing the download, asking the user to confirm in a
 * cancellation dialog, and resuming once the dialog is done. The dialog's action publishes
 * DownloadCancelled, which leads to the analytics report, and then ends the process.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.TelriRen.Shared.PopupService;
using BrareVan.TelriRen.Shared.Properties;
using BrareVan.TelriRen.WizardSteps.Dialogs;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress.Messages;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress.Requests;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress.Handlers
{
    internal class DownloadCancellationHandler : AsyncRequestHandler<CancelDownload>
    {
        private readonly IPopupService _popupService;
        private readonly IMediator _mediator;

        public DownloadCancellationHandler(
            IPopupService popupService,
            IMediator mediator)
        {
            _popupService = popupService;
            _mediator = mediator;
        }

        protected override async Task Handle(CancelDownload request, CancellationToken cancellationToken)
        {
            request.Pausable.Pause();
            var options = new InfoDialogOptions(Translations.CancellationPopupTitle, Translations.CancellationPopupBody,
                Translations.CancellationPopupButton, Translations.CancellationPopupSecondaryButton, async _ =>
                {
                    await _mediator.Publish(new DownloadCancelled(), cancellationToken);
                    // Publish is awaited first, so notification handlers finish before the process
                    // exits with code 0; the Resume below is then never reached.
                    Environment.Exit(0);
                });
            
            await _popupService.ShowPopupAsync(new InfoDialogView(new InfoDialogViewModel(options)));
            // Reached once ShowPopupAsync completes without the exit action, letting waiters on
            // the pausable continue.
            request.Pausable.Resume();
        }
    }
}
