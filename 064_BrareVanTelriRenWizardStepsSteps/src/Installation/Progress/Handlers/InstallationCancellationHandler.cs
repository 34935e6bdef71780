/*
 * Handles a CancelInstallation request by pausing the running installation through the mediator,
 * showing a confirmation dialog, and resuming once ShowPopupAsync completes. Confirming runs
 * CancelInstallation, which marks the shared cancellation state, disables the secondary navigation
 * button, publishes InstallationCancelled for the analytics report, and closes the dialog window.
 * Later requests see the shared flag and return without showing another dialog.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.PopupService;
using BrareVan.TelriRen.Shared.Properties;
using BrareVan.TelriRen.Shared.Requests;
using BrareVan.TelriRen.Shared.States;
using BrareVan.TelriRen.WizardSteps.Dialogs;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress.Messages;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress.Requests;
using PauseLorbeRelInstallation = BrareVan.TelriRen.WizardSteps.Steps.Installation.InstallationHandling.PauseLorbeRelInstallation;
using ResumeLorbeRelInstallation = BrareVan.TelriRen.WizardSteps.Steps.Installation.InstallationHandling.ResumeLorbeRelInstallation;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress.Handlers
{
    internal class InstallationCancellationHandler : AsyncRequestHandler<CancelInstallation>
    {
        private readonly IInstallationCancellationState _installationState;
        private readonly IPopupService _popupService;
        private readonly IMediator _mediator;
        private readonly ILogger<InstallationCancellationHandler> _logger;

        public InstallationCancellationHandler(
            IInstallationCancellationState installationState,
            IPopupService popupService,
            IMediator mediator,
            ILogger<InstallationCancellationHandler> logger)
        {
            _installationState = installationState;
            _popupService = popupService;
            _mediator = mediator;
            _logger = logger;
        }

        protected override async Task Handle(CancelInstallation request, CancellationToken cancellationToken)
        {
            // Once cancellation has been confirmed, further cancel requests are ignored, so the
            // installation is neither paused again nor asked about twice.
            if (_installationState.IsInstallationCancelled)
            {
                return;
            }

            await _mediator.Send(new PauseLorbeRelInstallation(), cancellationToken);
            var options = new InfoDialogOptions(Translations.CancellationPopupTitle, Translations.CancellationPopupBody,
                Translations.CancellationPopupButton, Translations.CancellationPopupSecondaryButton,
                CancelInstallation);
            await _popupService.ShowPopupAsync(new InfoDialogView(new InfoDialogViewModel(options)));
            await _mediator.Send(new ResumeLorbeRelInstallation(), cancellationToken);
        }

        /// <summary>
        /// This is an async void dialog action, so its exceptions cannot reach the caller. The
        /// catch keeps any failure in the sequence from escaping, logs a warning and ends the
        /// process with exit code 0.
        /// </summary>
        private async void CancelInstallation(System.Windows.Window window)
        {
            try
            {
                // The flag is set before any await, so a CancelInstallation request arriving while
                // the steps below run already returns early.
                _installationState.IsInstallationCancelled = true;
                await _mediator.Send(new SetSecondaryNavigationButtonEnabledState(false));
                await _mediator.Publish(new InstallationCancelled());
                window.Close();
            }
            catch
            {
                _logger.LogWarning("An error occured during installation cancellation, shutting down installer ");
                Environment.Exit(0);
            }
        }
    }
}
