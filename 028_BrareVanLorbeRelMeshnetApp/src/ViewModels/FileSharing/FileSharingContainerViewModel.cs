/*
 * Hosts the file sharing tab and switches its content between the regular file sharing view and a
 * deprecated-component view. The choice is made on each activation by asking the meshnet
 * availability checker. Transfer and MelranexDrop events recompute the tab icon from the pending
 * sessions. Meshnet state events decide whether the downloads-location banner is shown.
 * Availability changes refresh the IsAvailable flag and resolve DirectoryRoot. The two commands
 * publish analytics and then either record that the banner was dismissed or open the meshnet
 * settings tab.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.Utilities;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Meshnet.App.Messages.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.MeshnetShared;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Application.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PropertyChangedBase = Caliburn.Micro.PropertyChangedBase;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;

/// <summary>
/// Conductor with a single active screen, which holds either _fileSharingViewModel or
/// _fileSharingDeprecatedViewModel.
/// </summary>
internal class FileSharingContainerViewModel : Caliburn.Micro.Conductor<Caliburn.Micro.Screen>.Collection.OneActive, IIconState,
    System.ComponentModel.INotifyPropertyChanged, ITooltip, IAvailabilityState, IAvailabilityChangeAware,
    IOverrideNextNavigatable, IEventHandler<FileShareRequestedEvent>,
    IEventHandler<FileShareStartedEvent>, IEventHandler<FileShareFinishedEvent>, IEventHandler<MelranexDropStarted>,
    IEventHandler<MelranexDropStopped>, IEventHandler<MeshnetStateEvent>, IEventHandler<MeshnetDownloadsLocationChanged>, ITabClickAware
{
    private readonly Communication.InProcess.IEventFacade _eventFacade;
    private readonly ITransfersEntities _transferEntities;
    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
    private readonly IMeshnetDocumentationUrlsHandler _meshnetDocumentationUrlsHandler;
    private readonly FileSharingViewModel _fileSharingViewModel;
    private readonly MeshnetDeprecatedComponentViewModel _fileSharingDeprecatedViewModel;
    private readonly IMeshnetUserConfigStore _meshnetUserConfig;
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    private readonly ILogger<FileSharingContainerViewModel> _logger;
    private readonly INavigator _navigator;
    /// <summary>
    /// The field defaults to false, so setting IsAvailable to true in the constructor passes the
    /// equality guard and raises a change notification.
    /// </summary>
    private bool _isAvailable;
    private bool _isDeprecated;
    private bool _isDownloadsLocationBannerVisible;
    /// <summary>
    /// Holds null until OnAvailabilityChange or the MeshnetDownloadsLocationChanged handler assigns
    /// it.
    /// </summary>
    private string _directoryRoot = null!;

    public FileSharingContainerViewModel(FileSharingViewModel fileSharingViewModel,
        Communication.InProcess.IEventFacade eventFacade, ITransfersEntities transferEntities,
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
        MeshnetDeprecatedComponentViewModel fileSharingDeprecatedViewModel,
        IMeshnetDocumentationUrlsHandler meshnetDocumentationUrlsHandler, IMeshnetUserConfigStore meshnetUserConfig,
        ICommandFactory commandFactory, IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig,
        ILogger<FileSharingContainerViewModel> logger, INavigator navigator)
    {
        // The icon starts in the Disabled state; UpdateIcon changes only Icon.Type and never
        // State.
        Icon = new Icon
        {
            Type = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState.IconType.FileSharing,
            State = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState.State.Disabled,
            Active = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState.IconType.FileSharingActive,
            Inactive = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState.IconType.FileSharingInactive
        };

        IsAvailable = true;
        _fileSharingViewModel = fileSharingViewModel;
        _eventFacade = eventFacade;
        _transferEntities = transferEntities;
        _fileSharingDeprecatedViewModel = fileSharingDeprecatedViewModel;
        _meshnetDocumentationUrlsHandler = meshnetDocumentationUrlsHandler;
        _meshnetUserConfig = meshnetUserConfig;
        _sharedFeatureConfig = sharedFeatureConfig;
        _logger = logger;
        _navigator = navigator;
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
        // The regular view is the initial active item, so GetNext returns it even before
        // OnActivateAsync has run the deprecation check.
        ActiveItem = _fileSharingViewModel;

        NavigateToSettingsCommand = commandFactory.Create("NavigateToSettingsCommand", NavigateToSettings);
        SetUserSettingsValueCommand =
            commandFactory.Create("SetUserSettingsValueCommand", SetDownloadsLocationBannerShownValueAndSendAnalytics);
        this.EnableActiveItemSynchronization();
        // Availability follows meshnet visibility changes. The handler runs on the shell
        // synchronization context because it raises property-changed for the view. The
        // subscription is never removed.
        _eventFacade.Subscribe<ShouldMeshnetBeShownChanged>(Handle, ShellSynchronizationContext.Current);
    }

    public Icon Icon { get; }

    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            // The guard keeps repeated assignments of the same value from raising redundant
            // property-changed notifications; the other setters use the same pattern.
            if (_isAvailable == value)
            {
                return;
            }

            _isAvailable = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    }

    public bool IsDeprecated
    {
        get => _isDeprecated;
        private set
        {
            if (_isDeprecated == value)
            {
                return;
            }

            _isDeprecated = value;
            NotifyOfPropertyChange(nameof(IsDeprecated));
        }
    }

    public string TooltipText => TranslationKeys.MeshnetFileSharingTitle.GetEnumValue();
    public IAsyncRelayCommand NavigateToSettingsCommand { get; }
    public IAsyncRelayCommand SetUserSettingsValueCommand { get; }

    public bool IsDownloadsLocationBannerVisible
    {
        get => _isDownloadsLocationBannerVisible;
        private set
        {
            if (_isDownloadsLocationBannerVisible == value)
            {
                return;
            }

            _isDownloadsLocationBannerVisible = value;
            NotifyOfPropertyChange(nameof(IsDownloadsLocationBannerVisible));
        }
    }

    public string DirectoryRoot
    {
        get => _directoryRoot;
        set
        {
            // The comparison is ordinal, so two paths that differ only in letter case count as a
            // change and raise a notification.
            if (string.Equals(_directoryRoot, value, StringComparison.Ordinal))
            {
                return;
            }

            _directoryRoot = value;
            NotifyOfPropertyChange(nameof(DirectoryRoot));
        }
    }

    public string UserJourneyEvent => "FileSharingTabClicked";

    /// <summary>
    /// Availability is refreshed first, then the directory is resolved in three steps: the
    /// configured location if it is non-empty, otherwise KnownFolders.DownloadsFolder if that is
    /// non-empty, otherwise KnownFolders.DefaultDownloadsFolder. For example, an empty configured
    /// value with an empty DownloadsFolder gives DefaultDownloadsFolder.
    /// </summary>
    public async Task OnAvailabilityChange(CancellationToken ct)
    {
        await RefreshAvailability();

        var downloadsLocation = await _meshnetUserConfig.GetDownloadsLocation();
        DirectoryRoot = string.IsNullOrEmpty(downloadsLocation)
            ? string.IsNullOrEmpty(KnownFolders.DownloadsFolder)
                ? KnownFolders.DefaultDownloadsFolder
                : KnownFolders.DownloadsFolder
            : downloadsLocation;
    }

    /// <summary>
    /// The publish task is returned to the caller without SafeIgnore, so a failure here reaches
    /// whoever invoked the tab click.
    /// </summary>
    public Task OnTabClicked(CancellationToken ct) => _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Click,
        "file_sharing_screen", "", null), ct);

    public object GetNext() => ActiveItem;

    /// <summary>
    /// The child screen is chosen before base activation runs, so the base activation applies to
    /// whichever item was just selected.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await OnNavigationRequested();
        await base.OnActivateAsync(cancellationToken);
    }

    private async Task OnNavigationRequested()
    {
        // When meshnet is deprecated, the deprecated view becomes active and the method returns
        // before the "show" analytics event is sent.
        if (await _meshnetAvailabilityChecker.IsMeshnetDeprecated())
        {
            IsDeprecated = true;
            await ActivateItemAsync(_fileSharingDeprecatedViewModel);
            return;
        }

        IsDeprecated = false;

        // Not awaited; SafeIgnore logs any failure, so analytics cannot block or break activation.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Show,
            "file_sharing_screen", "", null)).SafeIgnore(_logger);

        // With Caliburn's closePrevious set to false, the deprecated view is deactivated rather
        // than closed when the regular view returns.
        await ChangeActiveItemAsync(_fileSharingViewModel, false);
    }

    public async Task HyperlinkClicked()
    {
        // Analytics are sent without waiting, and the documentation page is opened afterwards.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.LinkClick,
            "learn_more", "file_sharing_view", "overview")).SafeIgnore(_logger);

        _logger.LogUserJourneyEvent("FileSharingHeaderLearnMoreHyperlinkClicked");

        await _meshnetDocumentationUrlsHandler.OpenBenefitsOfSharingFilesPage();
    }

    /// <summary>
    /// The icon type is recomputed from all pending sessions. TransfersActive is used if any
    /// session is outgoing; otherwise the type is FileSharing, and this includes the case where
    /// only incoming sessions are pending.
    /// </summary>
    private Task UpdateIcon()
    {
        var sessions = _transferEntities.GetAllPendingSessions();
        Icon.Type = sessions.Any(x => x.Direction == InOut.Out)
            ? Icon.Type = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState.IconType.TransfersActive
            : BrareVan.LorbeRel.Shell.Abstractions.Main.IconState.IconType.FileSharing;
        return Task.CompletedTask;
    }

    /// <summary>
    /// The dismissal is stored before analytics are sent. IsDownloadsLocationBannerVisible is not
    /// cleared here, so the banner state changes only when the next MeshnetStateEvent reads the
    /// stored flag.
    /// </summary>
    private async Task SetDownloadsLocationBannerShownValueAndSendAnalytics(CancellationToken ct)
    {
        await _meshnetUserConfig.SetDownloadsLocationBannerShown(true);
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Click, "close_settings_banner",
            "transfer_review", null), ct);
    }

    private async Task NavigateToSettings(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("ChangeDownloadLocationClicked");
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Click, "go_to_settings",
            "transfer_review", null), ct);
        // Opens the settings tab at its "meshnet" section after the analytics event has completed.
        await _navigator.NavigateToSettingsTab((NavigationUri)"meshnet", ct);
    }

    private Task RefreshAvailability()
    {
        // The check is synchronous, and the method returns a completed task so it can be awaited
        // in the same way as the other steps.
        IsAvailable = _meshnetAvailabilityChecker.IsFileSharingAvailable();
        return Task.CompletedTask;
    }

    /// <summary>
    /// All five transfer and MelranexDrop handlers ignore the event payload and rebuild the icon
    /// from the current pending sessions.
    /// </summary>
    public Task Handle(FileShareRequestedEvent notification, CancellationToken ct) => UpdateIcon();

    public Task Handle(FileShareStartedEvent notification, CancellationToken ct) => UpdateIcon();

    public Task Handle(FileShareFinishedEvent notification, CancellationToken ct) => UpdateIcon();

    public Task Handle(MelranexDropStarted notification, CancellationToken ct) => UpdateIcon();

    public Task Handle(MelranexDropStopped notification, CancellationToken ct) => UpdateIcon();

    /// <summary>
    /// Because &amp;&amp; short-circuits, the stored banner flag is read only when meshnet is On
    /// and the feature flag is enabled. For example, with state On, the feature enabled and the
    /// banner not yet shown, the banner is visible; if any of these conditions fails, it is hidden.
    /// </summary>
    public async Task Handle(MeshnetStateEvent notification, CancellationToken ct) =>
        IsDownloadsLocationBannerVisible = notification is
            { State: BrareVan.LorbeRel.Meshnet.Contracts.Models.MeshnetState.On } &&
                                           _sharedFeatureConfig.CurrentValue
                                               .FileSharingChangeDownloadsLocationEnabled &&
                                           !await _meshnetUserConfig.GetDownloadsLocationBannerShown();

    /// <summary>
    /// Always uses KnownFolders.DownloadsFolder and ignores the payload, without the
    /// configured-location or default fallbacks that OnAvailabilityChange applies.
    /// </summary>
    public Task Handle(MeshnetDownloadsLocationChanged notification, CancellationToken ct)
    {
        DirectoryRoot = KnownFolders.DownloadsFolder;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Runs through the constructor subscription on the shell synchronization context. It refreshes
    /// only availability and leaves DirectoryRoot unchanged.
    /// </summary>
    public Task Handle(ShouldMeshnetBeShownChanged notification, CancellationToken cancellationToken) => RefreshAvailability();
}
