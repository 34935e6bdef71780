/*
 * Handles a CancelPreparation request by showing the same cancellation dialog as the other cancel
 * handlers, without pausing anything or publishing a notification.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.TelriRen.Shared.PopupService;
using BrareVan.TelriRen.Shared.Properties;
using BrareVan.TelriRen.WizardSteps.Dialogs;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress.Requests;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress.Handlers
{
    internal class PreparationCancellationHandler : AsyncRequestHandler<CancelPreparation>
    {
        private readonly IPopupService _popupService;

        public PreparationCancellationHandler(IPopupService popupService)
        {
            _popupService = popupService;
        }

        protected override async Task Handle(CancelPreparation request, CancellationToken cancellationToken)
        {
            var options = new InfoDialogOptions(Translations.CancellationPopupTitle, Translations.CancellationPopupBody,
                Translations.CancellationPopupButton, Translations.CancellationPopupSecondaryButton, _ =>
                {
                    // The dialog action ends the process at once with exit code 0. No cancelled
                    // notification is published, so InstallAnalyticsHandler does not report this
                    // case.
                    Environment.Exit(0);
                });
            await _popupService.ShowPopupAsync(new InfoDialogView(new InfoDialogViewModel(options)));
        }
    }
}
