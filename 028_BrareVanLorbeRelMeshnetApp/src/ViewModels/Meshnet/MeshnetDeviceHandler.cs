/*
 * Turns user actions on a Meshnet device into confirmation dialogs, service calls and published UI
 * events. UnlinkDevice asks for confirmation, then its private DeleteDevice announces the removal,
 * calls the device service and turns the returned status into success or failure; only a success
 * can lead to navigating back to the main Meshnet window. ShowDeviceDetails and
 * ShowMeshnetDeviceRenameForm record the click and hand off to the event facade or the dialog
 * service. The class holds only injected services and keeps no state between calls.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications.ManagingDevices;
using MeshnetErrorType = BrareVan.LorbeRel.Meshnet.App.Models.MeshnetErrorType;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.ErrorInformer;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Messages;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.DeviceManagement;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

internal class MeshnetDeviceHandler : IMeshnetDeviceHandler
{
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetErrorInformer _meshnetErrorInformer;
    private readonly IMeshnetServiceDevices _meshnetServiceDevices;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IDialogService _dialogService;
    private readonly IDeviceNicknameValidator _deviceNicknameValidator;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly IMeshnetServiceRefresher _meshnetRefresher;
    private readonly ILogger<MeshnetDeviceHandler> _logger;
    /// <summary>
    /// Used only to build a typed logger for each rename form, since that form is created here
    /// rather than injected.
    /// </summary>
    private readonly ILoggerFactory _loggerFactory;

    public MeshnetDeviceHandler(
        IMeshnetServiceDevices meshnetServiceDevices,
        IMessageBoxesHandler messageBoxesHandler,
        IMeshnetErrorInformer meshnetErrorInformer,
        IEventFacade eventFacade,
        IDialogService dialogService,
        IDeviceNicknameValidator deviceNicknameValidator,
        IMeshnetDeviceRepository meshnetDeviceRepository,
        IMeshnetServiceRefresher meshnetRefresher,
        ILogger<MeshnetDeviceHandler> logger,
        ILoggerFactory loggerFactory)
    {
        _eventFacade = eventFacade;
        _meshnetErrorInformer = meshnetErrorInformer;
        _meshnetServiceDevices = meshnetServiceDevices;
        _messageBoxesHandler = messageBoxesHandler;
        _dialogService = dialogService;
        _deviceNicknameValidator = deviceNicknameValidator;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _meshnetRefresher = meshnetRefresher;
        _logger = logger;
        _loggerFactory = loggerFactory;
    }

    /// <summary>
    /// redirectToMainWindow takes effect only after the user confirms and the deletion reports
    /// success.
    /// </summary>
    public async Task UnlinkDevice(MeshnetDeviceModel device, bool redirectToMainWindow)
    {
        _logger.LogUserJourneyEvent("UnlinkDeviceClicked");
        bool isConfirmed;

        // Local and remote devices get different title and explanation text; the button labels are
        // the same in both cases.
        if (device.IsLocal)
        {
            isConfirmed = await _messageBoxesHandler.ShowYesNoDialog(
            TranslationKeys.GeneralDeviceDeleteMachine.GetEnumValue(),
            TranslationKeys.GeneralDeviceDeleteOverviewLocal.GetEnumValue(),
            TranslationKeys.GeneralRemove.GetEnumValue(),
            TranslationKeys.GeneralCancel.GetEnumValue());
        }
        else
        {
            isConfirmed = await _messageBoxesHandler.ShowYesNoDialog(
            TranslationKeys.GeneralDeviceDeleteCompany.GetEnumValue(),
            TranslationKeys.GeneralDeviceDeleteOverviewRemote.GetEnumValue(),
            TranslationKeys.GeneralRemove.GetEnumValue(),
            TranslationKeys.GeneralCancel.GetEnumValue());
        }

        _logger.LogUserJourneyEvent(isConfirmed ? "UnlinkDeviceConfirmClicked" : "UnlinkDeviceCancelClicked");
        // The && chain short-circuits: a cancelled dialog never calls DeleteDevice, and a failed
        // deletion skips the redirect even when it was requested.
        if (isConfirmed && await DeleteDevice(device) && redirectToMainWindow)
        {
            await _eventFacade.Publish(new ShowMeshnetMainWindow());
        }
    }

    public async Task ShowDeviceDetails(MeshnetDeviceModel device)
    {
        _logger.LogUserJourneyEvent("DeviceDetailsClicked");
        await _eventFacade.Publish(new ShowMeshnetDeviceDetails(device));
    }

    /// <summary>
    /// MeshnetRemovedFromNetwork, carrying whether the device is local, is published before the
    /// service call, so the event goes out even if the deletion then fails. The returned bool comes
    /// from the error informer, which is given FailedToUnlinkDevice as the error type for this
    /// status.
    /// </summary>
    private async Task<bool> DeleteDevice(MeshnetDeviceModel device)
    {
        await _eventFacade.Publish(new MeshnetRemovedFromNetwork(device.IsLocal));
        var status = await _meshnetServiceDevices.DeleteDevice(device.Device);
        return _meshnetErrorInformer.ValidateIfSuccess(status, MeshnetErrorType.FailedToUnlinkDevice);
    }

    public async Task ShowMeshnetDeviceRenameForm(MeshnetDeviceModel device)
    {
        // The analytics event is published without awaiting and any failure of it goes to the
        // logger through SafeIgnore, so the dialog opens without waiting for it.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Window, "rename_prompt", "meshnet_screen")).SafeIgnore(_logger);
        // A new rename form is built on every call, sharing this handler's services and getting
        // its own typed logger; the method completes when the dialog service's task does.
        await _dialogService.ShowCustomConfirmationDialog(
            new OldMeshnetRenameDeviceFormViewModel(
                        device,
                        _eventFacade,
                        _deviceNicknameValidator,
                        _meshnetDeviceRepository,
                        _meshnetRefresher,
                        _loggerFactory.CreateLogger<OldMeshnetRenameDeviceFormViewModel>()));
    }
}
