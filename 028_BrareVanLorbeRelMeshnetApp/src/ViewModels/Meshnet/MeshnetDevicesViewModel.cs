/*
 * Presents the user's meshnet devices as a grouped, sorted collection and forwards each row action
 * to the device handler. The constructor wraps the injected device list in a
 * MeshnetDeviceCollection and builds Data around one shared DeviceGroupHelper. The helper supplies
 * each device's group, groups are ordered by key, and items are ordered by a composed string key.
 * On every language change the same helper is reset and Data is refreshed. Rename also publishes
 * an analytics event, and the learn-more link logs a user journey event before opening
 * documentation.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Helpers;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.UI.Localization.Interfaces;
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

internal class MeshnetDevicesViewModel : Screen
{
    private readonly IMeshnetDeviceHandler _meshnetDeviceHandler;
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly DeviceGroupHelper _deviceGroupHelper = new();
    private readonly ILogger<MeshnetDevicesViewModel> _logger;
    private GroupedObservableCollection<DeviceGroup, MeshnetDeviceModel> _data;

    public MeshnetDevicesViewModel(
        MeshnetDeviceModelList devices,
        ITranslationProvider translationProvider,
        IMeshnetDeviceHandler meshnetDeviceHandler,
        IEventFacade eventFacade,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ILogger<MeshnetDevicesViewModel> logger)
    {
        _meshnetDeviceHandler = meshnetDeviceHandler;
        _eventFacade = eventFacade;
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;

        translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        // Items sort by one string. For a current online device named Alpha the key is
        // FalseFalseAlpha, for another online device Beta it is TrueFalseBeta, and for an offline
        // device Cara it is TrueTrueCara. Under ordinary string ordering the current device comes
        // first, then online before offline, then by display name.
        Data = new GroupedObservableCollection<DeviceGroup, MeshnetDeviceModel>(new GroupedCollectionOptions<DeviceGroup, MeshnetDeviceModel>
        {
            Group = new GroupOptions<DeviceGroup, MeshnetDeviceModel>
            {
                Selector = _deviceGroupHelper.ToDeviceGroup,
                Sort = new SortDescription<DeviceGroup> { Selector = x => x.Key }
            },
            Item = new ItemOptions<MeshnetDeviceModel>
            {
                Sort = new SortDescription<MeshnetDeviceModel>
                {
                    Properties = new HashSet<string>
                    {
                        nameof(MeshnetDeviceModel.IsOnline),
                        nameof(MeshnetDeviceModel.DeviceDisplayName)
                    },
                    // '!' means reverse order, need it as we need "False" to come before "True"
                    Selector = (x => $"{!x.IsCurrent}{!x.IsOnline}{x.DeviceDisplayName}")
                }
            }
        }, new MeshnetDeviceCollection(devices));
    }

    public GroupedObservableCollection<DeviceGroup, MeshnetDeviceModel> Data
    {
        get => _data;
        set
        {
            if (Equals(_data, value))
            {
                return;
            }

            _data = value;
            NotifyOfPropertyChange(nameof(Data));
        }
    }

    public async Task ShowDeviceDetails(MeshnetDeviceModel device)
    {
        await _meshnetDeviceHandler.ShowDeviceDetails(device);
    }

    public async Task UnlinkDevice(MeshnetDeviceModel device)
    {
        // Passes false here, whereas the details screen passes true when unlinking.
        await _meshnetDeviceHandler.UnlinkDevice(device, false);
    }

    public async Task RenameDevice(MeshnetDeviceModel device)
    {
        // The analytics publish is not awaited; its task goes to SafeIgnore with the logger, so
        // the rename form opens without waiting on it.
        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "rename_device", "meshnet_screen"))
        .SafeIgnore(logger: _logger);

        await _meshnetDeviceHandler.ShowMeshnetDeviceRenameForm(device);
    }

    public async Task OpenMeshnetDeviceLinkingPage()
    {
        _logger.LogUserJourneyEvent("MeshnetMyDeviceLearnMoreHyperlinkClicked");
        await _documentationUrlsHandler.OpenMeshnetDeviceLinkingPage();
    }

    private void HandleLanguageChanged(object sender, EventArgs e)
    {
        // Reset precedes Refresh so that any regrouping Refresh performs goes through the reset
        // helper rather than its state from before the language change.
        _deviceGroupHelper.Reset();
        Data.Refresh();
    }
}
