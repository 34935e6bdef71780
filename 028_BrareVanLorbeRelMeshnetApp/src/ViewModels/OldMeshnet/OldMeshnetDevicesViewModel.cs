/*
 * Lists the user's mesh devices in groups and forwards per-device actions (details, unlink,
 * rename) to the shared device handler. Data wraps a MeshnetDeviceCollection built from the
 * injected device list. Groups come from DeviceGroupHelper.ToDeviceGroup and are ordered by key.
 * Items within a group are ordered by a composite string key. A language change resets the helper
 * and refreshes Data, so grouping is computed again. Opening the device-linking help page logs a
 * user-journey event before the documentation handler opens it.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Helpers;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.UI.Localization.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet;

internal class OldMeshnetDevicesViewModel : Caliburn.Micro.Screen
{
    private readonly IMeshnetDeviceHandler _meshnetDeviceHandler;
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly DeviceGroupHelper _deviceGroupHelper;
    private readonly ILogger<OldMeshnetDevicesViewModel> _logger;

    private GroupedObservableCollection<DeviceGroup, MeshnetDeviceModel> _data;

    public GroupedObservableCollection<DeviceGroup, MeshnetDeviceModel> Data
    {
        get
        {
            return _data;
        }
        set
        {
            if (object.Equals(_data, value))
            {
                return;
            }

            _data = value;
            this.NotifyOfPropertyChange("Data");
        }
    }

    public OldMeshnetDevicesViewModel(
        MeshnetDeviceModelList devices,
        ITranslationProvider translationProvider,
        IMeshnetDeviceHandler meshnetDeviceHandler,
        IEventFacade eventFacade,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ILogger<OldMeshnetDevicesViewModel> logger)
    {
        // Owned by this instance alone; its state is cleared in HandleLanguageChanged before Data
        // is refreshed.
        _deviceGroupHelper = new DeviceGroupHelper();
        _meshnetDeviceHandler = meshnetDeviceHandler;
        _eventFacade = eventFacade;
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;

        translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        // The item sort key joins negated booleans and the name, and "False" sorts before "True".
        // As a result, the current device comes first, then online devices, then others, each by
        // display name. For example, the current online "Laptop" gives "FalseFalseLaptop", while
        // an offline non-current "Phone" gives "TrueTruePhone".
        Data = new(
            new()
            {
                Group = new()
                {
                    Selector = _deviceGroupHelper.ToDeviceGroup,
                    Sort = new() { Selector = x => x.Key }
                },
                Item = new()
                {
                    Sort = new()
                    {
                        Properties = ["IsOnline", "DeviceDisplayName"],
                        Selector = x => $"{!x.IsCurrent}{!x.IsOnline}{x.DeviceDisplayName}"
                    }
                }
            },
            new MeshnetDeviceCollection(devices));
    }

    public async Task ShowDeviceDetails(MeshnetDeviceModel device)
    {
        await _meshnetDeviceHandler.ShowDeviceDetails(device);
    }

    public async Task UnlinkDevice(MeshnetDeviceModel device)
    {
        // Passes false here, whereas the device details screen passes true for the same call.
        await _meshnetDeviceHandler.UnlinkDevice(device, false);
    }

    public async Task RenameDevice(MeshnetDeviceModel device)
    {
        // The analytics publish is not awaited, so the rename form opens without waiting for it;
        // SafeIgnore is given the logger.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "rename_device", "meshnet_screen", null)).SafeIgnore(_logger);
        await _meshnetDeviceHandler.ShowMeshnetDeviceRenameForm(device);
    }

    public async Task OpenMeshnetDeviceLinkingPage()
    {
        _logger.LogUserJourneyEvent("MeshnetMyDeviceLearnMoreHyperlinkClicked");
        await _documentationUrlsHandler.OpenMeshnetDeviceLinkingPage();
    }

    /// <summary>
    /// Reset runs before Refresh so the group selector starts from a cleared helper when the
    /// collection regroups.
    /// </summary>
    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        _deviceGroupHelper.Reset();
        Data.Refresh();
    }
}
