/*
 * A settings screen for three mesh options: the Windows context-menu toggle, the multi-user
 * turn-off toggle and the downloads folder. On each activation it reads the three stored values,
 * applies them through the property setters, works out whether changing the downloads folder is
 * allowed, and publishes a screen analytics event. The context-menu setter saves and broadcasts
 * only when UserInteractionChecker reports a UI click. The multi-user toggle runs on a thread-pool
 * task and uses null as its in-progress state. When mesh is enabled and several OS users are
 * active, it asks for confirmation and turns mesh off before saving. Picking a new downloads
 * folder stores it, updates KnownFolders and publishes a change message.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Win32;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.MelranexDrop.Utilities;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Settings;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Settings.Meshnet;

internal class MeshnetSettingsViewModel : Caliburn.Micro.Screen
{
    private readonly IMeshnetUserConfigStore _meshnetUserConfig;
    private readonly IEventFacade _eventFacade;
    private readonly ICommandFactory _commandFactory;
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    private readonly IMeshnetSettingsManager _meshnetSettingsManager;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IMeshnetService _meshnetService;
    private readonly ILogger<MeshnetSettingsViewModel> _logger;
    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;

    private bool _isMeshnetWindowsContextMenuEnabled;
    /// <summary>
    /// Nullable on purpose: null marks a multi-user toggle in progress. While it is null,
    /// ToggleMeshnetWindowsMultiUser returns at once, so a second toggle during a run does nothing.
    /// </summary>
    private bool? _isMeshnetWindowsMultiUserTurnOffEnabled;
    private bool _isMeshnetWindowsMultiUserFcEnabled;
    private string _currentMeshnetDownloadsLocation;

    private bool _changeMeshnetDownloadLocationEnabled;

    private IAsyncRelayCommand _changeMeshnetDownloadsLocationCommand;

    private IAsyncRelayCommand _toggleWindowsMultiUserValueCommand;

    public MeshnetSettingsViewModel(
        IMeshnetUserConfigStore meshnetUserConfig,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig,
        IMeshnetSettingsManager meshnetSettingsManager,
        IMessageBoxesHandler messageBoxesHandler,
        IMeshnetService meshnetService,
        ILogger<MeshnetSettingsViewModel> logger,
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker)
    {
        _meshnetUserConfig = meshnetUserConfig;
        _eventFacade = eventFacade;
        _commandFactory = commandFactory;
        _sharedFeatureConfig = sharedFeatureConfig;
        _meshnetSettingsManager = meshnetSettingsManager;
        _messageBoxesHandler = messageBoxesHandler;
        _meshnetService = meshnetService;
        _logger = logger;
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
    }

    public bool IsMeshnetWindowsContextMenuEnabled
    {
        get
        {
            return _isMeshnetWindowsContextMenuEnabled;
        }
        set
        {
            if (_isMeshnetWindowsContextMenuEnabled == value)
            {
                return;
            }

            _isMeshnetWindowsContextMenuEnabled = value;
            // The change hook runs before the property notification, and it runs for loads from
            // LoadMeshnetSettingsValues as well as for user clicks.
            OnIsMeshnetWindowsContextMenuEnabledChanged();
            this.NotifyOfPropertyChange("IsMeshnetWindowsContextMenuEnabled");
        }
    }

    public bool? IsMeshnetWindowsMultiUserTurnOffEnabled
    {
        get
        {
            return _isMeshnetWindowsMultiUserTurnOffEnabled;
        }
        set
        {
            if (_isMeshnetWindowsMultiUserTurnOffEnabled == value)
            {
                return;
            }

            _isMeshnetWindowsMultiUserTurnOffEnabled = value;
            this.NotifyOfPropertyChange("IsMeshnetWindowsMultiUserTurnOffEnabled");
        }
    }

    public bool IsMeshnetWindowsMultiUserFcEnabled
    {
        get
        {
            return _isMeshnetWindowsMultiUserFcEnabled;
        }
        set
        {
            if (_isMeshnetWindowsMultiUserFcEnabled == value)
            {
                return;
            }

            _isMeshnetWindowsMultiUserFcEnabled = value;
            this.NotifyOfPropertyChange("IsMeshnetWindowsMultiUserFcEnabled");
        }
    }

    public string CurrentMeshnetDownloadsLocation
    {
        get
        {
            return _currentMeshnetDownloadsLocation;
        }
        set
        {
            if (string.Equals(_currentMeshnetDownloadsLocation, value, StringComparison.Ordinal))
            {
                return;
            }

            _currentMeshnetDownloadsLocation = value;
            this.NotifyOfPropertyChange("CurrentMeshnetDownloadsLocation");
        }
    }

    public bool ChangeMeshnetDownloadLocationEnabled
    {
        get
        {
            return _changeMeshnetDownloadLocationEnabled;
        }
        set
        {
            if (_changeMeshnetDownloadLocationEnabled == value)
            {
                return;
            }

            _changeMeshnetDownloadLocationEnabled = value;
            this.NotifyOfPropertyChange("ChangeMeshnetDownloadLocationEnabled");
        }
    }

    public IAsyncRelayCommand ChangeMeshnetDownloadsLocationCommand
    {
        get
        {
            return _changeMeshnetDownloadsLocationCommand;
        }
        private set
        {
            if (object.Equals(_changeMeshnetDownloadsLocationCommand, value))
            {
                return;
            }

            _changeMeshnetDownloadsLocationCommand = value;
            this.NotifyOfPropertyChange("ChangeMeshnetDownloadsLocationCommand");
        }
    }

    public IAsyncRelayCommand ToggleWindowsMultiUserValueCommand
    {
        get
        {
            return _toggleWindowsMultiUserValueCommand;
        }
        private set
        {
            if (object.Equals(_toggleWindowsMultiUserValueCommand, value))
            {
                return;
            }

            _toggleWindowsMultiUserValueCommand = value;
            this.NotifyOfPropertyChange("ToggleWindowsMultiUserValueCommand");
        }
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Created once at initialization. By contrast, the downloads command is created again on
        // every activation in LoadMeshnetSettingsValues.
        ToggleWindowsMultiUserValueCommand = _commandFactory.Create(nameof(ToggleWindowsMultiUserValueCommand), ToggleWindowsMultiUser);
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The three stored values are read one after another before any property is assigned.
        var windowsContextMenuEnabled = await _meshnetUserConfig.GetWindowsContextMenuEnabled();
        var multiUserTurnOffEnabled = await _meshnetUserConfig.GetMultiUserTurnOffEnabled();
        var downloadsLocation = await _meshnetUserConfig.GetDownloadsLocation();
        LoadMeshnetSettingsValues(windowsContextMenuEnabled, multiUserTurnOffEnabled, downloadsLocation);
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Screen, "meshnet_settings", "settings_window", null), cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// NoInlining keeps this method as its own call-stack frame. Its name is the string passed to
    /// UserInteractionChecker.IsUiClick when the context-menu value changes.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadMeshnetSettingsValues(bool windowsContextMenuEnabled, bool multiUserTurnOffEnabled, string downloadsLocation)
    {
        IsMeshnetWindowsContextMenuEnabled = windowsContextMenuEnabled;
        IsMeshnetWindowsMultiUserTurnOffEnabled = multiUserTurnOffEnabled;
        // A null or empty stored location falls back to the full path of the default downloads
        // folder. Only the displayed value changes; nothing is written back to the store.
        CurrentMeshnetDownloadsLocation = string.IsNullOrEmpty(downloadsLocation)
            ? Path.GetFullPath(KnownFolders.DefaultDownloadsFolder)
            : downloadsLocation;
        // Enabled only when the feature flag is on and file sharing is reported available; either
        // check alone is not enough.
        ChangeMeshnetDownloadLocationEnabled = _sharedFeatureConfig.CurrentValue.FileSharingChangeDownloadsLocationEnabled && _meshnetAvailabilityChecker.IsFileSharingAvailable();
        IsMeshnetWindowsMultiUserFcEnabled = _sharedFeatureConfig.CurrentValue.MeshnetMultiUserPreventionEnabled;
        ChangeMeshnetDownloadsLocationCommand = _commandFactory.Create(nameof(ChangeMeshnetDownloadsLocationCommand), ChangeMeshnetDownloadsLocationAndSendAnalytics);
    }

    private void OnIsMeshnetWindowsContextMenuEnabledChanged()
    {
        // When the checker does not report a UI click, nothing is saved, broadcast or logged.
        if (!global::LorbeRel.Application.SystemHelpers.UserInteractionChecker.IsUiClick("LoadMeshnetSettingsValues"))
        {
            return;
        }

        _logger.LogUserJourneyEvent("MeshnetSettingsFileSharingContextToggleClicked");
        // Saving and the follow-up broadcast run without being awaited, so the setter returns
        // before the store is updated.
        SaveWindowsContextMenuEnabled(IsMeshnetWindowsContextMenuEnabled).SafeIgnore(_logger);
        _eventFacade
            .Publish(new AnalyticsEvent(UIAnalyticItemType.Toggle, "file_sharing_context_menu",
                "meshnet_settings", IsMeshnetWindowsContextMenuEnabled ? "on" : "off"))
            .SafeIgnore(_logger);
    }

    private async Task SaveWindowsContextMenuEnabled(bool enabled)
    {
        await _meshnetUserConfig.SetWindowsContextMenuEnabled(enabled);
        await _eventFacade.Publish(new MeshnetWindowsContextMenuEnabledChanged(enabled));
    }

    private Task ToggleWindowsMultiUser(CancellationToken ct)
    {
        // Task.Run moves the work off the calling thread. Every property assignment inside the
        // toggle therefore happens on a thread-pool thread.
        return Task.Run(() => ToggleMeshnetWindowsMultiUser(ct), ct);
    }

    private async Task ToggleMeshnetWindowsMultiUser(CancellationToken ct)
    {
        if (IsMeshnetWindowsMultiUserTurnOffEnabled is null)
        {
            return;
        }

        // Computed from the value before the toggle, before it is set to null. For example, a
        // stored false gives isEnabling true.
        var isEnabling = !IsMeshnetWindowsMultiUserTurnOffEnabled.Value;
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Toggle, "multi_user_os_meshnet", "meshnet_settings", isEnabling ? "on" : "off"), ct);

        IsMeshnetWindowsMultiUserTurnOffEnabled = null;

        // The variable is reused: it ends up true only when mesh is enabled and multiple OS users
        // are active. IsMultiOsUsersActive is queried only when mesh is enabled.
        var currentlyEnabled = await _meshnetUserConfig.GetEnabled();
        if (currentlyEnabled)
        {
            currentlyEnabled = await _meshnetSettingsManager.IsMultiOsUsersActive();
        }

        if (currentlyEnabled)
        {
            await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Screen, "meshnet_multi_user_setting_change", string.Empty, null), ct);

            // On Continue, mesh is turned off without awaiting the result. Execution then falls
            // through to save the new value.
            if (await GetDemanderResult())
            {
                await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "continue", "meshnet_multi_user_setting_change", null), ct);
                _meshnetService.DisableMesh("User disabled meshnet access to multi windows users").SafeIgnore(_logger);
            }
            else
            {
                // On Cancel, the stored value is read back into the property, which clears the
                // null in-progress state. The method returns without saving.
                currentlyEnabled = await _meshnetUserConfig.GetMultiUserTurnOffEnabled();
                IsMeshnetWindowsMultiUserTurnOffEnabled = currentlyEnabled;
                await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "cancel", "meshnet_multi_user_setting_change", null), ct);
                return;
            }
        }

        // The new value is saved through the settings manager, and only then shown. If this call
        // throws, the property stays null and further toggles return early.
        await _meshnetSettingsManager.SetMeshnetWindowsMultiUserTurnOffEnabled(isEnabling);
        IsMeshnetWindowsMultiUserTurnOffEnabled = isEnabling;
    }

    private async Task ChangeMeshnetDownloadsLocationAndSendAnalytics(CancellationToken ct)
    {
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "change_meshnet_downloads_location", "meshnet_settings", null), ct);
        var dialog = new OpenFolderDialog();
        // ShowDialog returns a nullable bool, so only an explicit true counts as a confirmed
        // choice.
        var result = dialog.ShowDialog();
        var selectedPath = dialog.FolderName;
        // A cancelled dialog or an empty folder name ends here, after only the first analytics
        // event.
        if (result is not true || string.IsNullOrEmpty(selectedPath))
        {
            return;
        }

        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "save_new_meshnet_downloads_location", "meshnet_settings", null), ct);
        // Normalised to an absolute path before it is stored, shown and applied.
        var newPath = Path.GetFullPath(selectedPath);
        await _meshnetUserConfig.SetDownloadsLocation(newPath);
        CurrentMeshnetDownloadsLocation = newPath;
        // The folder is saved to the store first, then shown, then assigned to the shared
        // KnownFolders value. Only after that is the change message published.
        KnownFolders.DownloadsFolder = newPath;
        await _eventFacade.Publish(new MeshnetDownloadsLocationChanged(), ct);
    }

    /// <summary>
    /// The result is true when the user picks Continue; it decides whether mesh is turned off
    /// before the multi-user setting is saved.
    /// </summary>
    private Task<bool> GetDemanderResult()
    {
        return _messageBoxesHandler.ShowYesNoDialog(
            TranslationKeys.DashboardActionCloseMeshnetTitleLabel.GetEnumValue(),
            TranslationKeys.DashboardActionCloseMeshnetWindowsMultiUserTitleMessage.GetEnumValue(),
            TranslationKeys.CommonContinue.GetEnumValue(),
            TranslationKeys.CommonCancel.GetEnumValue(),
            false,
            false,
            string.Empty,
            null);
    }
}
