/*
 * Drives the Meshnet card. IsOn changes only when a MeshnetStateEvent arrives, while SetValues
 * recomputes availability, pending received invitations and pending incoming file sessions, then
 * picks the subtitle and stores the analytics value that the next click sends. SetValues runs on
 * activation and after each state event, not in the constructor. A click goes to the file sharing
 * page only when Meshnet is on with incoming files and no invitations; every other case goes to
 * the Meshnet page.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;
internal class MeshnetViewModel : Feature, IUiEventHandler<MeshnetStateEvent>
{
    /// <summary>
    /// Needs both kinds of pending item; either one alone is handled by its own branch in
    /// SetValues.
    /// </summary>
    public bool IsActionNeeded => HasPendingInvitations && HasPendingFiles;
    public bool HasPendingInvitations { get; private set; }
    public bool HasPendingFiles { get; private set; }

    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
    private readonly IMeshnetServiceInvites _serviceInvites;
    private readonly INavigationService _navigationService;
    private readonly ITransfersEntities _transferEntities;
    private readonly IBridaLiaUiEvents _events;

    /// <summary>
    /// Written only by SetValues and read by OnClick, so the click reports the value from the
    /// latest recomputation.
    /// </summary>
    private string _uiEventItemValue;

    public MeshnetViewModel(IMeshnetAvailabilityChecker meshnetAvailabilityChecker, IMeshnetServiceInvites serviceInvites, INavigationService navigationService, ITransfersEntities transfersEntities, IBridaLiaUiEvents events)
    {
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
        _serviceInvites = serviceInvites;
        _navigationService = navigationService;
        _transferEntities = transfersEntities;
        _events = events;

        Position = 4;
        IsInternal = true;
        IsStateVisible = true;
        Title = ProductTranslationKeys.MeshnetCardItemTitle;
        IconType = FeatureIconType.Meshnet24;

        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    /// <inheritdoc/>
    protected override Task OnActivateAsync(CancellationToken cancellationToken) => SetValues();

    /// <inheritdoc/>
    public Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        // Assigned before SetValues so the subtitle branches below see the new connection state.
        IsOn = notification.State == MeshnetState.Connected;
        return SetValues();
    }

    private async Task SetValues()
    {
        IsAvailable = _meshnetAvailabilityChecker.ShouldMeshnetBeShown();
        Subtitle = ProductTranslationKeys.MeshnetCardItemManageFeatureText;
        // Any received invite counts, whatever its contents.
        HasPendingInvitations = (await _serviceInvites.GetReceivedInvites()).Any();
        // Only incoming sessions count; pending outgoing transfers leave the card unchanged.
        HasPendingFiles = _transferEntities.GetAllPendingSessions().Any(i => i.Direction == InOut.Incoming);

        _uiEventItemValue = "manage_feature";

        // While off, the subtitle stays the manage text and clicks report turn_on, even though the
        // pending flags were still computed.
        if (!IsOn)
        {
            _uiEventItemValue = "turn_on";
            return;
        }

        // Order matters: with invitations and files both pending this reports action_needed; with
        // only files, incoming_file; with neither, the manage text and manage_feature stay.
        if (IsActionNeeded)
        {
            Subtitle = ProductTranslationKeys.MeshnetCardItemRequiresActionText;
            _uiEventItemValue = "action_needed";
        }
        else if (HasPendingInvitations)
        {
            Subtitle = ProductTranslationKeys.MeshnetCardItemPendingInvitationText;
            _uiEventItemValue = "pending_invitation";
        }
        else if (HasPendingFiles)
        {
            Subtitle = ProductTranslationKeys.MeshnetCardItemPendingTransferText;
            _uiEventItemValue = "incoming_file";
        }
    }

    private Task OnClick()
    {
        _events.ItemClicked(AnalyticsConsts.ProductHub, "meshnet", UIItemType.Button, _uiEventItemValue);
        // For example, on with files pending and no invitations opens file sharing; adding an
        // invitation sends the user to the Meshnet page instead.
        if (IsOn && HasPendingFiles && !HasPendingInvitations)
        {
            return _navigationService.NavigateTo(NavigationUri.FromPartialUri("fileSharing"));
        }
        return _navigationService.NavigateTo(NavigationUri.FromPartialUri("meshnet"));
    }
}
