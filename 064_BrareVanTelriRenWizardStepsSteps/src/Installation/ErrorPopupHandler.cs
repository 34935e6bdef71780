/*
 * Handles the MediatR ErrorOccured notification by showing an info dialog about a failed
 * installation. When the shared installation cancellation state reports a cancelled installation,
 * it returns without showing anything. The dialog's primary button runs the action carried by the
 * notification, so the publisher of the error decides what that button does.
 */
using BrareVan.TelriRen.Shared.Messages;
using BrareVan.TelriRen.Shared.PopupService;
using BrareVan.TelriRen.Shared.Properties;
using BrareVan.TelriRen.Shared.States;
using BrareVan.TelriRen.WizardSteps.Dialogs;
using MediatR;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation;

internal class ErrorPopupHandler : INotificationHandler<ErrorOccured>
{
    private readonly IPopupService _popupService;
    private readonly IInstallationCancellationState _cancellationState;

    public ErrorPopupHandler(IPopupService popupService, IInstallationCancellationState cancellationState)
    {
        _popupService = popupService;
        _cancellationState = cancellationState;
    }

    public async Task Handle(ErrorOccured notification, CancellationToken cancellationToken)
    {
        // Prevent error popup if installation is cancelled because it is irrelevant to the user and can distract and confuse him.
        if (_cancellationState.IsInstallationCancelled)
        {
            return;
        }

        // Title, message and the Close label come from the shared translations; only the primary
        // button action varies per notification.
        InfoDialogView view = new(
            new InfoDialogViewModel(
                new InfoDialogOptions(
                    Translations.InfoDialogFailedInstallationTitle,
                    Translations.InfoDialogFailedInstallationMessage,
                    Translations.Close,
                    string.Empty,
                    primaryButtonAction: notification.PrimaryButtonAction)));

        // Awaiting here means the handler's task completes only when the popup service's task
        // completes.
        await _popupService.ShowPopupAsync(view);
    }
}
