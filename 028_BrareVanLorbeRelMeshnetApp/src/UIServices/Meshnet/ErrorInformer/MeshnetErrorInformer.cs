/*
 * Turns Meshnet failures and in-process error events into message boxes for the user.
 * ValidateIfSuccess checks a call's return status when asked. The two Handle methods react to
 * published connection-error and file-sharing-not-running events; the connection-error handler
 * either warns the user or lifts the auto-connect suspension.
 */
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.AutoConnect;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.Models;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.ErrorInformer;

internal class MeshnetErrorInformer : IMeshnetErrorInformer,
    IEventHandler<ConnectionErrorMessage>,
    IEventHandler<MelranexDropNotRunning>
{
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IMeshnetService _service;
    private readonly IEventFacade _eventFacade;
    private readonly IAutoConnectResolver _autoConnectResolver;

    public MeshnetErrorInformer(IMessageBoxesHandler messageBoxesHandler, IMeshnetService service, IEventFacade eventFacade, IAutoConnectResolver autoConnectResolver)
    {
        _messageBoxesHandler = messageBoxesHandler;
        _service = service;
        _eventFacade = eventFacade;
        _autoConnectResolver = autoConnectResolver;
    }

    public bool ValidateIfSuccess(MeshnetReturnStatus returnStatus, MeshnetErrorType errorType, bool shouldShowMessageBox = true)
    {
        // Any non-default status counts as success, and only the enum's default value is a
        // failure. A failure shows texts translated from errorType unless shouldShowMessageBox is
        // false.
        if (returnStatus != default)
        {
            return true;
        }

        if (!shouldShowMessageBox)
        {
            return false;
        }

        var title = errorType.Translate(KeyType.Title);
        var description = errorType.Translate(KeyType.Description);
        var buttonText = errorType.Translate(KeyType.ButtonText);
        // The dialog task is not awaited, so the method returns false without waiting for the user
        // to close the box.
        _messageBoxesHandler.ShowOkDialog(title, description, buttonText);

        return false;
    }

    public async Task Handle(ConnectionErrorMessage message, CancellationToken cancellationToken)
    {
        // Messages for connections that are not exit nodes are ignored. For an exit node, a
        // network that cannot auto-connect gets the failure dialog; otherwise
        // AutoConnectSuspendedStateChanged(false) is published and no dialog is shown.
        if (message.IsExitNode)
        {
            bool isAutoConnectActive = await _autoConnectResolver.IsNetworkAutoConnectable();
            if (!isAutoConnectActive)
            {
                await _messageBoxesHandler.ShowOkDialog(TranslationKeys.ErrorMessageBoxAutoConnectConnectionFailedTitle.GetEnumValue(),
                TranslationKeys.ErrorMessageBoxAutoConnectConnectionFailedDescription.GetEnumValue(),
                TranslationKeys.GeneralOk.GetEnumValue());
            }
            else
            {
                await _eventFacade.Publish(new AutoConnectSuspendedStateChanged(false), cancellationToken);
            }
        }
    }

    public async Task Handle(MelranexDropNotRunning message, CancellationToken cancellationToken)
    {
        // The warning is skipped unless Meshnet is currently On, so the file-sharing service
        // stopping while Meshnet is off causes no dialog.
        if (await _service.GetMeshnetState() != MeshnetState.On)
        {
            return;
        }

        await _messageBoxesHandler.ShowOkDialog(TranslationKeys.MeshnetFileSharingServiceNotRunningTitle.GetEnumValue(),
            TranslationKeys.MeshnetFileSharingServiceNotRunningDescription.GetEnumValue(),
            TranslationKeys.GeneralOk.GetEnumValue());
    }
}
