/*
 * Drives the meshnet card of the security suite. It tracks whether meshnet should be shown,
 * whether it is on, and whether received invites or incoming file transfers are waiting, and turns
 * these into a card status, a badge flag and a subtitle key. Initialization only refreshes
 * availability; activation refreshes it and then recomputes the card, and each MeshnetStateEvent
 * updates IsOn and recomputes it again. Clicking the card reports an analytics event with an
 * action derived from the status and navigates to either the file-sharing or the meshnet main tab.
 * Property setters skip equal values, so change notifications fire only on real changes.
 */
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Enums;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Resources;
using CoreTranslationKeys = LorbeRel.Resources.TranslationKeys;
using BrareVan.LorbeRel.Products.Dashboard;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.Common;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.SecuritySuite;

internal class MeshnetSecuritySuiteCardViewModelBase : Screen, IInitializeAware, IActivateAware,
    IZoneState<SecuritySuiteZoneViewState>, IAvailabilityState, INotifyPropertyChanged,
    IEventHandler<MeshnetStateEvent>
{
    private const string MeshnetNavigationUri = "meshnet";
    private const string FileSharingNavigationUri = "fileSharing";
    /// <summary>
    /// True only when both an invite and an incoming file are pending; with just one of them the
    /// card shows the more specific status instead.
    /// </summary>
    public bool IsActionNeeded => HasPendingInvitations && HasPendingFiles;
    public bool HasPendingInvitations
    {
        get => _hasPendingInvitations;
        private set
        {
            if (_hasPendingInvitations == value)
            {
                return;
            }

            _hasPendingInvitations = value;
            // IsActionNeeded is derived from this field, so its change must be raised here as
            // well; HasPendingFiles does the same.
            NotifyOfPropertyChange(nameof(IsActionNeeded));
            NotifyOfPropertyChange(nameof(HasPendingInvitations));
        }
    }
    public bool HasPendingFiles
    {
        get => _hasPendingFiles;
        private set
        {
            if (_hasPendingFiles == value)
            {
                return;
            }

            _hasPendingFiles = value;
            NotifyOfPropertyChange(nameof(IsActionNeeded));
            NotifyOfPropertyChange(nameof(HasPendingFiles));
        }
    }
    public IAsyncRelayCommand OnClickCommand
    {
        get => _onClickCommand;
        // Protected so derived cards can swap in their own command; the view is notified when the
        // instance changes.
        protected set
        {
            if (Equals(_onClickCommand, value))
            {
                return;
            }

            _onClickCommand = value;
            NotifyOfPropertyChange(nameof(OnClickCommand));
        }
    }
    public MeshnetSecuritySuiteCardStatus Status
    {
        get => _status;
        private set
        {
            if (_status == value)
            {
                return;
            }

            _status = value;
            NotifyOfPropertyChange(nameof(Status));
        }
    }
    public CoreTranslationKeys Subtitle
    {
        get => _subtitle;
        private set
        {
            if (_subtitle == value)
            {
                return;
            }

            _subtitle = value;
            NotifyOfPropertyChange(nameof(Subtitle));
        }
    }
    public bool IsOn
    {
        get => _isOn;
        set
        {
            if (_isOn == value)
            {
                return;
            }

            _isOn = value;
            NotifyOfPropertyChange(nameof(IsOn));
        }
    }
    /// <summary>
    /// Exposes availability to the surrounding zone; OnInitialize and OnActivate keep it in step
    /// with IsAvailable.
    /// </summary>
    public SecuritySuiteZoneViewState ViewState { get; } = new();

    /// <summary>
    /// Empty here; derived cards override it to name the screen sent as the source with each click
    /// event.
    /// </summary>
    protected virtual string AnalyticsFromReference => string.Empty;

    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
    private readonly IMeshnetServiceInvites _serviceInvites;
    private readonly INavigator _navigator;
    private readonly ITransfersEntities _transferEntities;
    private readonly IBridaLiaUiEvents _events;
    private bool _hasPendingInvitations;
    private bool _hasPendingFiles;
    private IAsyncRelayCommand _onClickCommand;
    private MeshnetSecuritySuiteCardStatus _status;
    /// <summary>
    /// Starts as Enabled until SetSubtitle computes a value from the status.
    /// </summary>
    private CoreTranslationKeys _subtitle = CoreTranslationKeys.Enabled;
    private bool _isOn;
    public bool IsAvailable
    {
        get => _isAvailable;
        set
        {
            if (_isAvailable == value)
            {
                return;
            }

            _isAvailable = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    }
    /// <summary>
    /// Defaults to true, so the card counts as available until the checker is first consulted.
    /// </summary>
    private bool _isAvailable = true;

    public MeshnetSecuritySuiteCardViewModelBase(
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
        IMeshnetServiceInvites serviceInvites,
        ITransfersEntities transferEntities,
        IBridaLiaUiEvents events,
        INavigator navigator)
    {
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
        _serviceInvites = serviceInvites;
        _transferEntities = transferEntities;
        _events = events;
        _navigator = navigator;

        // Each execution runs OnClick against the status at the moment of the click.
        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    /// <summary>
    /// Only availability is set here; status, badge and subtitle stay at their defaults until
    /// OnActivate or a state event calls SetValues.
    /// </summary>
    public Task OnInitialize(CancellationToken ct)
    {
        var shouldBeVisible = _meshnetAvailabilityChecker.ShouldMeshnetBeShown();
        IsAvailable = shouldBeVisible;
        ViewState.Available = shouldBeVisible;
        return Task.CompletedTask;
    }

    public async Task OnActivate(CancellationToken ct)
    {
        var shouldBeVisible = _meshnetAvailabilityChecker.ShouldMeshnetBeShown();
        IsAvailable = shouldBeVisible;
        ViewState.Available = shouldBeVisible;
        // IsOn still holds its last value, which is false before any MeshnetStateEvent arrives, so
        // a first activation shows the card as Off.
        await SetValues();
    }

    public Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        // Any state other than On counts as off; SetValues then rebuilds the status, which
        // SetBadgeStatus maps back to the same IsOn.
        IsOn = notification.State == MeshnetState.On;
        return SetValues();
    }

    private async Task SetValues()
    {
        // While meshnet is hidden nothing is recomputed, so status, badge and subtitle keep
        // whatever they last held.
        if (!IsAvailable)
        {
            return;
        }

        // Order matters: the badge and subtitle are both derived from the Status that
        // SetCardStatus has just written.
        await SetCardStatus();
        SetBadgeStatus();
        SetSubtitle();
    }

    private async Task SetCardStatus()
    {
        // When off, the pending flags are not refreshed and keep their earlier values; OnClick
        // checks IsOn before using them.
        if (!IsOn)
        {
            Status = MeshnetSecuritySuiteCardStatus.Off;
            return;
        }

        Status = MeshnetSecuritySuiteCardStatus.On;

        // Later checks overwrite earlier ones. For example, a pending invite with no incoming file
        // gives PendingInvitation, an incoming file alone gives IncomingFile, and both give
        // ActionNeeded.
        HasPendingInvitations = await IsInvitationPending();
        if (HasPendingInvitations)
        {
            Status = MeshnetSecuritySuiteCardStatus.PendingInvitation;
        }

        HasPendingFiles = IsFilePending();
        if (HasPendingFiles)
        {
            Status = MeshnetSecuritySuiteCardStatus.IncomingFile;
        }

        if (IsActionNeeded)
        {
            Status = MeshnetSecuritySuiteCardStatus.ActionNeeded;
        }
    }

    private void SetBadgeStatus()
    {
        // Every listed status except Off means on; an unlisted value leaves IsOn unchanged.
        IsOn = Status switch
        {
            MeshnetSecuritySuiteCardStatus.On => true,
            MeshnetSecuritySuiteCardStatus.PendingInvitation => true,
            MeshnetSecuritySuiteCardStatus.ActionNeeded => true,
            MeshnetSecuritySuiteCardStatus.IncomingFile => true,
            MeshnetSecuritySuiteCardStatus.Off => false,
            _ => IsOn
        };
    }

    private void SetSubtitle()
    {
        // An unlisted status keeps the current subtitle key.
        Subtitle = Status switch
        {
            MeshnetSecuritySuiteCardStatus.On => CoreTranslationKeys.Enabled,
            MeshnetSecuritySuiteCardStatus.PendingInvitation =>
                CoreTranslationKeys.SecuritySuiteMeshnetSubtitleActionNeededInvite,
            MeshnetSecuritySuiteCardStatus.ActionNeeded =>
                CoreTranslationKeys.SecuritySuiteMeshnetSubtitleActionNeeded,
            MeshnetSecuritySuiteCardStatus.IncomingFile =>
                CoreTranslationKeys.SecuritySuiteMeshnetSubtitleActionNeededFile,
            MeshnetSecuritySuiteCardStatus.Off => CoreTranslationKeys.DisabledCapitalized,
            _ => Subtitle
        };
    }

    private Task OnClick(CancellationToken ct)
    {
        // Unlisted statuses send an empty action string.
        string action = Status switch
        {
            MeshnetSecuritySuiteCardStatus.On => "manage_feature",
            MeshnetSecuritySuiteCardStatus.PendingInvitation => "pending_invitation",
            MeshnetSecuritySuiteCardStatus.ActionNeeded => "action_needed",
            MeshnetSecuritySuiteCardStatus.IncomingFile => "incoming_file",
            MeshnetSecuritySuiteCardStatus.Off => "turn_on",
            _ => string.Empty
        };
        _events.ItemClicked(AnalyticsFromReference, MeshnetNavigationUri, UIItemType.Button, action);

        // Goes to file sharing only when meshnet is on and incoming files are waiting without any
        // pending invite; every other case, including ActionNeeded, opens the meshnet tab.
        if (IsOn && HasPendingFiles && !HasPendingInvitations)
        {
            return _navigator.NavigateToMainTab((NavigationUri)FileSharingNavigationUri, ct);
        }

        return _navigator.NavigateToMainTab((NavigationUri)MeshnetNavigationUri, ct);
    }

    /// <summary>
    /// Any received invite counts, whatever its content; an empty result means none are pending.
    /// </summary>
    private async Task<bool> IsInvitationPending() =>
        (await _serviceInvites.GetReceivedInvites()).Length != 0;

    private bool IsFilePending()
    {
        // Only sessions with direction In count; pending outgoing transfers do not make the card
        // ask for action.
        return _transferEntities
            .GetAllPendingSessions().Any(i => i.Direction == InOut.In);
    }
}
