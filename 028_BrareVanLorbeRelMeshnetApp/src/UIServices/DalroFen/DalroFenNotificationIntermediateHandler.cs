/*
 * Routes four in-process events, raised from file-transfer notifications and the file-sharing
 * preview, into transfer actions or navigation. The cancel and accept handlers look up the
 * transfer's session in the shared transfer store and act only while its root state is Pending.
 * The other two handlers drive the navigator, and the preview handler also publishes events to
 * show the shell and open a dialog. The handlers keep no state of their own between calls.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.MelranexDrop.Common;
using BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;
using BrareVan.LorbeRel.Meshnet.App.Messages.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Messages;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Messages.Tray;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Messages;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.DalroFen;

internal class DalroFenNotificationIntermediateHandler :
    IEventHandler<DalroFenCancelTransfer>,
    IEventHandler<DalroFenAcceptFileTransfer>,
    IEventHandler<DalroFenShowFileTransferHistory>,
    IEventHandler<FileSharingPreviewFiles>
{
    private readonly ITransfersEntities _transfersEntities;
    private readonly IMelranexDropServiceApp _dalroFenService;
    private readonly IEventFacade _eventFacade;
    private readonly INavigator _navigator;
    private readonly IActionCenterNotificationManager _actionCenterNotificationNotificationManager;

    public DalroFenNotificationIntermediateHandler(
        ITransfersEntities transfersEntities,
        IMelranexDropServiceApp dalroFenService,
        IEventFacade eventFacade,
        INavigator navigator,
        IActionCenterNotificationManager actionCenterNotificationManager)
    {
        _transfersEntities = transfersEntities;
        _dalroFenService = dalroFenService;
        _eventFacade = eventFacade;
        _navigator = navigator;
        _actionCenterNotificationNotificationManager = actionCenterNotificationManager;
    }

    /// <summary>
    /// Cancels through the drop service and removes the action center notification keyed by the
    /// transfer's string form, then publishes FileTransferChange to announce the change. If no
    /// session is found, the state is null, the pattern fails and the handler completes without
    /// doing anything.
    /// </summary>
    public Task Handle(DalroFenCancelTransfer notification, CancellationToken ct)
    {
        var state = _transfersEntities.GetSession(notification.Transfer)?.Root.State;
        if (state is BrareVan.MelranexDrop.Entities.Sessions.SessionNodeStatus.Pending or
            BrareVan.MelranexDrop.Entities.Sessions.SessionNodeStatus.Pending)
        {
            _dalroFenService.CancelTransfer(notification.Transfer);
            _actionCenterNotificationNotificationManager.RemoveNotification(
                notification.Transfer.ToString(),
                null);
            return _eventFacade.Publish(new FileTransferChange(), ct);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Accepts a single file: the one FileId is wrapped in an AcceptTransferInfo for this transfer
    /// and passed as a one-element batch. The return value of AcceptTransfers is not used, and no
    /// event is published afterwards.
    /// </summary>
    public Task Handle(DalroFenAcceptFileTransfer notification, CancellationToken ct)
    {
        var state = _transfersEntities.GetSession(notification.TransferIdentifier)?.Root.State;
        if (state is BrareVan.MelranexDrop.Entities.Sessions.SessionNodeStatus.Pending or
            BrareVan.MelranexDrop.Entities.Sessions.SessionNodeStatus.Pending)
        {
            _dalroFenService.AcceptTransfers(
                new[]
                {
                    new BrareVan.MelranexDrop.AcceptTransferInfo(
                        notification.TransferIdentifier,
                        new[] { notification.FileId })
                });
        }

        return Task.CompletedTask;
    }

    public async Task Handle(DalroFenShowFileTransferHistory notification, CancellationToken ct)
    {
        await _navigator.NavigateToFileSharingHistory(ct);
    }

    public async Task Handle(FileSharingPreviewFiles notification, CancellationToken ct)
    {
        // Acts only when the device at DeviceIp has at least one incoming pending session. Each
        // step is awaited before the next, so the dialog event is published only after the shell
        // is shown and history navigation has completed.
        if (_transfersEntities.GetUserIncomingPendingSessions(notification.DeviceIp).Length > 0)
        {
            await _eventFacade.Publish(new ShowShell(), ct);
            await _navigator.NavigateToFileSharingHistory(ct);
            await _eventFacade.Publish(
                new ShowFileSharingDialog(notification.DeviceIp, notification.DeviceDisplayName),
                ct);
        }
    }
}
