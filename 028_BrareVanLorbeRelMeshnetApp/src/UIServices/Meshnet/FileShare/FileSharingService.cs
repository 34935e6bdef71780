/*
 * Sends files to a Meshnet peer and opens received files in the system file browser, both started
 * by in-process events. For a send request, the device is checked against the repository and the
 * file list is filtered and limited. The user is then moved to the right file-sharing screen, and
 * the send result is reported as analytics. For an open-location request, the transfer session and
 * file node are found, and the file is revealed, or the downloads folder is opened, or a dialog
 * reports the file as missing.
 */
using BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Messages;
using BrareVan.Communication.InProcess;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.Utilities;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Application.UIServices.Navigation;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.FileShare;

internal class FileSharingService : IEventHandler<SendFileMessage>,
    IEventHandler<OpenFileLocationEvent>
{
    private readonly IMelranexDropServiceApp _melranexDropService;
    private readonly INavigator _navigator;
    private readonly IMeshnetDeviceRepository _deviceRepository;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<FileSharingService> _logger;
    private readonly ITransfersEntities _transfersEntities;

    public FileSharingService(IMelranexDropServiceApp melranexDropService,
        INavigator navigator,
        IMeshnetDeviceRepository deviceRepository,
        IMessageBoxesHandler messageBoxesHandler,
        IEventFacade eventFacade,
        ILogger<FileSharingService> logger,
        ITransfersEntities transfersEntities)
    {
        _melranexDropService = melranexDropService;
        _navigator = navigator;
        _deviceRepository = deviceRepository;
        _messageBoxesHandler = messageBoxesHandler;
        _eventFacade = eventFacade;
        _logger = logger;
        _transfersEntities = transfersEntities;
    }

    /// <summary>
    /// Passed to WhereIsValid as a callback, so each rejected file is logged as an error while the
    /// remaining files go on.
    /// </summary>
    private void LogError(SendError error)
    {
        _logger.LogError(error.ToErrorMessage());
    }

    public async Task Handle(SendFileMessage message, CancellationToken ct)
    {
        // A request for an IP with no known device is dropped without any feedback.
        if (_deviceRepository.GetDeviceByIp(message.DeviceIp) is null)
        {
            return;
        }

        var sanitized = message.Files.WhereIsValid(LogError).ToArray();

        // If every file was rejected, nothing is sent, and the logged errors are the only trace.
        if (sanitized.Length == 0)
        {
            return;
        }

        // When the valid set fails IsValidCountAndDepth, the user is taken to the file-sharing
        // screen, shown the too-many-files dialog, and nothing is sent.
        if (!sanitized.IsValidCountAndDepth())
        {
            await _navigator.NavigateToFileSharing(ct);
            await ShowErrorPopup(TranslationKeys.MeshnetFileShareTooManyFilesTitle.GetEnumValue(),
                TranslationKeys.MeshnetFileShareTooManyFilesDescription.GetEnumValue(),
                TranslationKeys.GeneralOk.GetEnumValue());

            return;
        }

        if (!message.StayOnInitiatedScreen)
        {
            await _navigator.NavigateToFileSharingHistory(ct);
        }

        var sendStatus = await _melranexDropService.SendFiles(message.DeviceIp, sanitized);
        // A send status that has a value is reported through the analytics event carried by the
        // message, when there is one. Otherwise a send from the CLI is reported as a fixed
        // file_send_button event, and sends from other sources publish nothing.
        if (sendStatus.HasValue &&
            message.AnalyticsEvent is { } s)
        {
            _eventFacade.Publish(new AnalyticsEvent(s.AnalyticsItemType, s.ItemName, s.FromReference, sendStatus.ToString()), ct).SafeIgnore(_logger);
        }
        else if (sendStatus is not null && message.Source == SendFileMessage.SourceType.Cli)
        {
            _eventFacade
                .Publish(new AnalyticsEvent(UIAnalyticItemType.Button,
                    "file_send_button",
                    "user_outside_app",
                    sendStatus.ToString()), ct)
                .SafeIgnore(_logger);
        }
    }

    public async Task Handle(OpenFileLocationEvent e, CancellationToken cancellationToken)
    {
        // Guid.Parse throws if TransferId is not a GUID string; an unknown session ends the
        // handler with no feedback.
        var session = _transfersEntities.GetSession(Guid.Parse(e.TransferId));
        if (session == null)
        {
            return;
        }

        // A null FileId refers to the transfer as a whole, so the downloads folder opens instead
        // of one file.
        if (e.FileId == null)
        {
            // directory mode
            PathNavigator.ExploreToLocation(KnownFolders.DownloadsFolder);
            return;
        }

        var sessionNode = SessionUtilities.LocateFileInSession(session, e.FileId);
        if (sessionNode == null)
        {
            return;
        }

        var path = sessionNode.FullPath;
        if (string.IsNullOrEmpty(path))
        {
            PathNavigator.ExploreToLocation(KnownFolders.DownloadsFolder);
        }

        // A recorded path that no longer exists on disk brings up a not-found dialog instead of
        // opening the browser.
        if (!DropFileUtilities.PathExists(path))
        {
            await ShowErrorPopup(TranslationKeys.MeshnetFileShareOpenDownloadFileNotFound.GetEnumValue(),
                TranslationKeys.MeshnetFileShareOpenDownloadFileNotFoundDescription.GetEnumValue(),
                TranslationKeys.GeneralOk.GetEnumValue());
            return;
        }

        DropFileUtilities.NavigateAndSelectWhen(path, true);
    }

    private async Task ShowErrorPopup(string title, string text, string buttonText)
    {
        // Yielding first returns control to the caller with an incomplete task, and the dialog
        // call then runs as a separate continuation.
        await Task.Yield();

        await _messageBoxesHandler.ShowOkDialog(title, text, buttonText);
    }
}
