using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Helpers;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Messages;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;

/// <summary>
/// View model for sending files.
/// </summary>
internal class FileSharingNewTransferViewModel : Screen, INavigatableSegment
{
    private readonly IEventFacade _eventFacade;
    private readonly DeviceGroupHelper _deviceGroupHelper;
    private readonly ILogger<FileSharingNewTransferViewModel> _logger;

    /// <summary>
    /// Gets file drop command.
    /// </summary>
    public IAsyncRelayCommand FileDropCommand { get; }

    /// <summary>
    /// Gets navigation sigment.
    /// </summary>
    public NavigationSegment Segment { get; } = new("NewTransfer");

    /// <summary>
    /// Initializes a new instance of the <see cref="FileSharingNewTransferViewModel"/> class.
    /// </summary>
    /// <param name="translationProvider"><see cref="ITranslationProvider"/>.</param>
    /// <param name="eventFacade"><see cref="IEventFacade"/>.</param>
    /// <param name="commandFactory"><see cref="ICommandFactory"/>.</param>
    /// <param name="devices"><see cref="MeshnetDeviceModelList"/>.</param>
    /// <param name="logger"><see cref="ILogger{TCategoryName}"/>.</param>
    public FileSharingNewTransferViewModel(
        ITranslationProvider translationProvider,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        MeshnetDeviceModelList devices,
        ILogger<FileSharingNewTransferViewModel> logger)
    {
        _eventFacade = eventFacade;
        _logger = logger;
        _deviceGroupHelper = new DeviceGroupHelper();
        translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        // Devices are grouped by the helper's group key, with groups ordered by that key and
        // devices ordered within each group.
        Data = new GroupedObservableCollection<DeviceGroup, MeshnetDeviceModel>(
            new GroupedCollectionOptions<DeviceGroup, MeshnetDeviceModel>
            {
                // Use collection used in other Device list implementations to push on which bucket according to the login state this device should be grouped.
                Group = new GroupOptions<DeviceGroup, MeshnetDeviceModel>
                {
                    Selector = _deviceGroupHelper.ToDeviceGroup,
                    Sort = new SortDescription<DeviceGroup>
                    {
                        Selector = x => x.Key,
                    },
                },
                Item = new ItemOptions<MeshnetDeviceModel>
                {
                    // Online before Offline alphabetically sorted.
                    Sort = new SortDescription<MeshnetDeviceModel>
                    {
                        Properties = ["IsOnline", nameof(MeshnetDeviceModel.DeviceDisplayName)],
                        Selector = x => $"{!x.IsOnline}{x.DeviceDisplayName}"
                    },
                },
            },
            new FileSharingDeviceCollection(devices));

        FileDropCommand = commandFactory.Create<Tuple<string[], object>>(
           nameof(FileDropCommand),
           (result, _) => DropFiles((MeshnetDeviceModel)result.Item2, result.Item1));
    }

    /// <summary>
    /// Gets meshnet status change view model <see cref="GroupedObservableCollection{TGroupKey, TItem}"/>.
    /// </summary>
    public GroupedObservableCollection<DeviceGroup, MeshnetDeviceModel> Data { get; }

    /// <summary>
    /// Opens meshnet invitation guide.
    /// </summary>
    /// <returns>Task.</returns>
    public async Task LinkPersonalDevice()
    {
        // The journey event is logged before publishing, so it is recorded even if showing the
        // modal fails.
        _logger.LogUserJourneyEvent(nameof(ShowMeshnetInviteLearnMoreModal));
        await _eventFacade.Publish(new ShowMeshnetInviteLearnMoreModal());
    }

    /// <summary>
    /// Opens meshnet invitation window.
    /// </summary>
    /// <returns>Task.</returns>
    public async Task LinkExternalDevice()
    {
        _logger.LogUserJourneyEvent(nameof(ShowMeshnetInviteModal));
        await _eventFacade.Publish(new ShowMeshnetInviteModal());
    }

    /// <summary>
    /// Open file picker to send files.
    /// </summary>
    /// <param name="meshnetDevice">Meshnet device.</param>
    /// <returns>Task.</returns>
    public async Task SendFiles(MeshnetDeviceModel meshnetDevice)
    {
        _logger.LogUserJourneyEvent(nameof(TelemetryEventEnum.FileTransfersSendFilesButtonClicked));
        var openFileDialog = new OpenFileDialog
        {
            Multiselect = true,

            // Prevents collecting metadata from files during file dialog operations
            // Use System.IO for reading for the path.
            DereferenceLinks = false
        };

        // ShowDialog returns a nullable bool, so only an explicit true counts as a confirmed
        // selection.
        if (openFileDialog.ShowDialog() == true)
        {
            await Send(
                meshnetDevice.DeviceIp,
                openFileDialog.FileNames,
                new AnalyticsEvent(
                    UIAnalyticItemType.Button,
                    "file_send_button",
                    "user_in_app"));
        }
    }

    /// <summary>
    /// Open directory picker and send that directory and files inside.
    /// </summary>
    /// <param name="meshnetDevice">Meshnet device.</param>
    /// <returns>Task.</returns>
    public async Task SendFolder(MeshnetDeviceModel meshnetDevice)
    {
        _logger.LogUserJourneyEvent(nameof(TelemetryEventEnum.FileTransfersSendFolderButtonClicked));
        var openFolderDialog = new OpenFolderDialog();
        bool? result = openFolderDialog.ShowDialog();
        string path = openFolderDialog.FolderName;
        // FolderName is checked as well as the dialog result, so a cancelled or empty selection
        // sends nothing.
        if (result == true && !string.IsNullOrEmpty(path))
        {
            await Send(
                meshnetDevice.DeviceIp,
                [path],
                new AnalyticsEvent(
                    UIAnalyticItemType.Button,
                    "folder_send_button",
                    "user_in_app"));
        }
    }

    /// <summary>
    /// Send files from drag and drop.
    /// </summary>
    /// <param name="meshnetDevice">Meshnet device.</param>
    /// <param name="files">Files to be sent (paths).</param>
    /// <returns>Task.</returns>
    public async Task DropFiles(MeshnetDeviceModel meshnetDevice, string[] files)
    {
        // A drop is sent only when the paths hold at least one file, so an empty drop publishes
        // nothing.
        if (SendErrorExtensions.GetFileCount(files) > 0)
        {
            await Send(
                meshnetDevice.DeviceIp,
                files,
                new AnalyticsEvent(
                    UIAnalyticItemType.Button,
                    "file_send_button",
                    "user_in_app"));
        }
    }

    /// <inheritdoc/>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The base task is not awaited and analytics are published fire-and-forget, so activation
        // never waits on or fails because of the analytics publish.
        base.OnActivateAsync(cancellationToken);
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Screen, "start_new_transfer", "file_sharing_view"), cancellationToken).SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Every send path funnels through here with the Application source, so picked and dropped
    /// items produce the same message shape and differ only by their analytics event.
    /// </summary>
    private async Task Send(string deviceIp, string[] paths, AnalyticsEvent analyticsEvent)
        => await _eventFacade.Publish(new SendFileMessage(deviceIp, paths, SendFileMessage.SourceType.Application, analyticsEvent, false));

    /// <summary>
    /// Group headers come from the helper's cached state, so it is cleared before the refresh to
    /// rebuild the groups in the new language.
    /// </summary>
    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        _deviceGroupHelper.Reset();
        Data.Refresh();
    }
}
