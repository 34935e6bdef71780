/*
 * Drives the modal for accepting or declining a meshnet device invitation identified by an invite
 * token. The four permission toggles are bound properties that are reset to defaults on activation
 * and passed to the invites service on accept. A PropertyChanged handler keeps local network
 * access tied to traffic routing and to the feature flag. Accepting publishes a list refresh, then
 * either closes the modal on success or maps the failure's error code to translated texts shown
 * inline or in a follow-up popup. Declining and closing log a journey event and close the screen.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using Screen = Caliburn.Micro.Screen;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.InviteModals.AcceptInviteModal;

internal class MeshnetAcceptInviteModalViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly ISharedFeatureConfig _sharedFeatureConfig;
    private readonly IDialogService _dialogService;
    /// <summary>
    /// Passed unchanged to both AcceptInvite and RejectInvite.
    /// </summary>
    private readonly string _inviteToken;
    private readonly IMeshnetServiceInvites _meshnetServiceInvites;
    private readonly ILogger<MeshnetAcceptInviteModalViewModel> _logger;
    private readonly ICommandFactory _commandFactory;
    private bool _allowIncomingConnection;
    private bool _allowTrafficRouting;
    private bool _showAllowNetworkAccess;
    private bool _allowLocalNetworkAccess;
    private bool _errorSectionVisible;
    private bool _isLoading;
    /// <summary>
    /// Null until the fallback error branch sets it; it is only read when building the error popup.
    /// </summary>
    private string _primaryButtonText;
    private bool _allowFileSharing;
    /// <summary>
    /// These start as empty strings, and CloseErrorSection returns them to empty.
    /// </summary>
    private string _invitationError = string.Empty;
    private string _errorHeader = string.Empty;

    public MeshnetAcceptInviteModalViewModel(
        IEventFacade eventFacade,
        string email,
        string inviteToken,
        IMeshnetServiceInvites meshnetServiceInvites,
        ISharedFeatureConfig sharedFeatureConfig,
        IDialogService dialogService,
        ILogger<MeshnetAcceptInviteModalViewModel> logger,
        ICommandFactory commandFactory)
    {
        Email = email;
        _inviteToken = inviteToken;
        _meshnetServiceInvites = meshnetServiceInvites;
        _eventFacade = eventFacade;
        _sharedFeatureConfig = sharedFeatureConfig;
        _dialogService = dialogService;
        _logger = logger;
        _commandFactory = commandFactory;

        // Subscribes to its own change notifications so OnPropertyChanged can adjust dependent
        // toggles whenever a bound property changes.
        PropertyChanged += OnPropertyChanged;

        // Each command runs a method that only logs, and for traffic routing also publishes
        // analytics; none of them changes a toggle value.
        ToggleAllowFileSharingCommand = _commandFactory.Create("ToggleAllowFileSharingCommand", ToggleAllowFileSharing);
        ToggleAllowTrafficRoutingCommand = _commandFactory.Create("ToggleAllowTrafficRoutingCommand", ToggleAllowTrafficRouting);
        ToggleAllowLocalNetworkAccessCommand = _commandFactory.Create("ToggleAllowLocalNetworkAccessCommand", ToggleAllowLocalNetworkAccess);
        ToggleAllowIncomingConnectionCommand = _commandFactory.Create("ToggleAllowIncomingConnectionCommand", ToggleAllowIncomingConnection);
    }

    public string Email { get; }

    /// <summary>
    /// Like every setter here, an equal value returns early without raising PropertyChanged, which
    /// also ends the re-entrant loop when OnPropertyChanged writes back the same value.
    /// </summary>
    public bool AllowIncomingConnection
    {
        get => _allowIncomingConnection;
        set
        {
            if (_allowIncomingConnection == value)
            {
                return;
            }

            _allowIncomingConnection = value;
            NotifyOfPropertyChange(nameof(AllowIncomingConnection));
        }
    }

    public bool AllowTrafficRouting
    {
        get => _allowTrafficRouting;
        set
        {
            if (_allowTrafficRouting == value)
            {
                return;
            }

            _allowTrafficRouting = value;
            NotifyOfPropertyChange(nameof(AllowTrafficRouting));
        }
    }

    /// <summary>
    /// Holds the local network access feature flag loaded on activation; while it is false,
    /// OnPropertyChanged keeps AllowLocalNetworkAccess false.
    /// </summary>
    public bool ShowAllowNetworkAccess
    {
        get => _showAllowNetworkAccess;
        set
        {
            if (_showAllowNetworkAccess == value)
            {
                return;
            }

            _showAllowNetworkAccess = value;
            NotifyOfPropertyChange(nameof(ShowAllowNetworkAccess));
        }
    }

    public bool AllowLocalNetworkAccess
    {
        get => _allowLocalNetworkAccess;
        set
        {
            if (_allowLocalNetworkAccess == value)
            {
                return;
            }

            _allowLocalNetworkAccess = value;
            NotifyOfPropertyChange(nameof(AllowLocalNetworkAccess));
        }
    }

    public string InvitationError
    {
        get => _invitationError;
        set
        {
            if (string.Equals(_invitationError, value, StringComparison.Ordinal))
            {
                return;
            }

            _invitationError = value;
            NotifyOfPropertyChange(nameof(InvitationError));
        }
    }

    public string ErrorHeader
    {
        get => _errorHeader;
        set
        {
            if (string.Equals(_errorHeader, value, StringComparison.Ordinal))
            {
                return;
            }

            _errorHeader = value;
            NotifyOfPropertyChange(nameof(ErrorHeader));
        }
    }

    public bool ErrorSectionVisible
    {
        get => _errorSectionVisible;
        set
        {
            if (_errorSectionVisible == value)
            {
                return;
            }

            _errorSectionVisible = value;
            NotifyOfPropertyChange(nameof(ErrorSectionVisible));
        }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (_isLoading == value)
            {
                return;
            }

            _isLoading = value;
            NotifyOfPropertyChange(nameof(IsLoading));
        }
    }

    public string PrimaryButtonText
    {
        get => _primaryButtonText;
        set
        {
            if (string.Equals(_primaryButtonText, value, StringComparison.Ordinal))
            {
                return;
            }

            _primaryButtonText = value;
            NotifyOfPropertyChange(nameof(PrimaryButtonText));
        }
    }

    public bool AllowFileSharing
    {
        get => _allowFileSharing;
        set
        {
            if (_allowFileSharing == value)
            {
                return;
            }

            _allowFileSharing = value;
            NotifyOfPropertyChange(nameof(AllowFileSharing));
        }
    }

    public IAsyncRelayCommand ToggleAllowFileSharingCommand { get; }
    public IAsyncRelayCommand ToggleAllowTrafficRoutingCommand { get; }
    public IAsyncRelayCommand ToggleAllowLocalNetworkAccessCommand { get; }
    public IAsyncRelayCommand ToggleAllowIncomingConnectionCommand { get; }

    /// <summary>
    /// Resets the four toggles to their defaults on every activation before the feature flag is
    /// read. The analytics event uses CancellationToken.None, so it is not cancelled along with
    /// activation.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        AllowIncomingConnection = true;
        AllowTrafficRouting = false;
        AllowLocalNetworkAccess = true;
        AllowFileSharing = true;
        ShowAllowNetworkAccess = await _sharedFeatureConfig.IsLocalNetworkAccessEnabled(cancellationToken);

        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Screen, "join_meshnet"), CancellationToken.None);
    }

    /// <summary>
    /// Reads AllowIncomingConnection at call time and logs the On or Off journey event for that
    /// value; it does not change the toggle.
    /// </summary>
    public Task ToggleAllowIncomingConnection(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowIncomingConnection ?
            "InvitedDeviceAllowIncomingConnectionToggledOn" :
            "InvitedDeviceAllowIncomingConnectionToggledOff");
        return Task.CompletedTask;
    }

    public Task ToggleAllowTrafficRouting(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowTrafficRouting ?
            "InvitedDeviceAllowTrafficRoutingToggledOn" :
            "InvitedDeviceAllowTrafficRoutingToggledOff");
        // Published without awaiting, so the command completes without waiting for the analytics
        // event.
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "allow_traffic_routing"), ct);
        return Task.CompletedTask;
    }

    public Task ToggleAllowLocalNetworkAccess(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowLocalNetworkAccess ?
            "InvitedDeviceAllowLocalNetworkAccessToggledOn" :
            "InvitedDeviceAllowLocalNetworkAccessToggledOff");
        return Task.CompletedTask;
    }

    public Task ToggleAllowFileSharing(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowFileSharing ?
            "InvitedDeviceAllowFileSharingToggledOn" :
            "InvitedDeviceAllowFileSharingToggledOff");
        return Task.CompletedTask;
    }

    /// <summary>
    /// IsLoading is set before the service call and cleared on the Success path or at the end of
    /// HandleInvitationError. The refresh message is published whatever the outcome, before the
    /// response is handled.
    /// </summary>
    public async Task AcceptInvitation()
    {
        _logger.LogUserJourneyEvent("AcceptDeviceInvitationClicked");
        IsLoading = true;

        var meshnetReturnStatus = await _meshnetServiceInvites.AcceptInvite(_inviteToken, AllowIncomingConnection, AllowTrafficRouting, AllowLocalNetworkAccess, AllowFileSharing);
        await _eventFacade.PublishAsync(new RefreshMeshnetInvitationList());
        await HandleAcceptResponse(meshnetReturnStatus);
    }

    private async Task HandleAcceptResponse(MeshnetReturnStatusWithError meshnetReturnStatus)
    {
        // On Success the modal clears loading, fires the accept analytics event without awaiting
        // it and closes itself; on Failure the error code decides what the user sees.
        switch (meshnetReturnStatus.Status)
        {
            case MeshnetReturnStatus.Failure:
                await HandleInvitationError(meshnetReturnStatus.ErrorCode);
                break;

            case MeshnetReturnStatus.Success:
                IsLoading = false;
                _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "accept", "join_meshnet"))
                    .SafeIgnore(_logger);
                await TryCloseAsync();
                break;
        }
    }

    private async Task HandleInvitationError(int errorCode)
    {
        // Code 101111 fills the error texts, closes this modal and opens the expired-invite modal.
        // Codes 101121 and 101122 only fill the inline error section, leaving this modal open. Any
        // other code fills the generic texts, sets the button text to Close, publishes a screen
        // analytics event, then replaces this modal with the error popup.
        switch (errorCode)
        {
            case 101111:
                FailedToAcceptInvite(
                    TranslationKeys.Error_Invitation_Expired_Title.GetEnumValue(),
                    TranslationKeys.Error_Invitation_Expired_Message.GetEnumValue());

                await ShowExpiredPopup();
                break;
            case 101121:
                FailedToAcceptInvite(
                    TranslationKeys.Error_Failed_Verify_Title.GetEnumValue(),
                    TranslationKeys.Error_Failed_Verify_Message.GetEnumValue());
                break;
            case 101122:
                FailedToAcceptInvite(
                    TranslationKeys.Error_Invitation_Inactive_Title.GetEnumValue(),
                    TranslationKeys.Error_Invitation_Inactive_Message.GetEnumValue());
                break;
            default:
                FailedToAcceptInvite(
                    TranslationKeys.Error_Failed_to_accept_invite_error_title.GetEnumValue(),
                    TranslationKeys.Error_Failed_to_accept_invite_error_message.GetEnumValue()
                );

                // Must be set before ShowErrorPopup, which copies ErrorHeader, InvitationError and
                // PrimaryButtonText into the popup when constructing it.
                PrimaryButtonText = TranslationKeys.Btn_Close.GetEnumValue();

                await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Screen, "invitation_no_longer_active", "link_devices_screen"));

                await ShowErrorPopup();
                break;
        }

        // Runs after every branch, including those that have already closed the modal.
        IsLoading = false;
    }

    /// <summary>
    /// The refresh message is sent when the reject succeeds or when it fails with error code
    /// 101107; the decline analytics event and the close happen regardless of the result.
    /// </summary>
    public async Task RejectInvitation()
    {
        _logger.LogUserJourneyEvent("RejectDeviceInvitationClicked");
        var rejectResponse = await _meshnetServiceInvites.RejectInvite(_inviteToken).ConfigureAwait(false);
        if (rejectResponse.Status == MeshnetReturnStatus.Success || rejectResponse.ErrorCode == 101107)
        {
            _eventFacade.PublishAsync(new RefreshMeshnetInvitationList())
                .SafeIgnore(_logger);
        }

        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "decline", "join_meshnet"))
            .SafeIgnore(_logger);
        await TryCloseAsync();
    }

    /// <summary>
    /// Hides the inline error section and clears both error texts, undoing FailedToAcceptInvite.
    /// </summary>
    public void CloseErrorSection()
    {
        ErrorSectionVisible = false;
        ErrorHeader = string.Empty;
        InvitationError = string.Empty;
    }

    /// <summary>
    /// Shows the inline error section with the given texts; ShowErrorPopup reads these same
    /// properties afterwards.
    /// </summary>
    private void FailedToAcceptInvite(string errorHeader, string error)
    {
        ErrorSectionVisible = true;
        ErrorHeader = errorHeader;
        InvitationError = error;
    }

    public async Task Close()
    {
        _logger.LogUserJourneyEvent("CloseDeviceInvitationClicked");
        await TryCloseAsync();
    }

    /// <summary>
    /// Closes this modal first, then opens the error popup; the ShowModal task is not awaited and
    /// is handed to SafeIgnore with the logger.
    /// </summary>
    private async Task ShowErrorPopup()
    {
        await TryCloseAsync();
        _dialogService.ShowModal(new MeshnetAcceptPopupErrorModalViewModel(
                ErrorHeader,
                InvitationError,
                PrimaryButtonText))
            .SafeIgnore(_logger);
    }

    /// <summary>
    /// Same order as ShowErrorPopup, but the expired modal takes no texts.
    /// </summary>
    private async Task ShowExpiredPopup()
    {
        await TryCloseAsync();
        _dialogService.ShowModal(new MeshnetExpiredInviteModalViewModel())
            .SafeIgnore(_logger);
    }

    /// <summary>
    /// Turning traffic routing off forces local network access off. Any change to local network
    /// access is ANDed with ShowAllowNetworkAccess. For example, setting it to true while the flag
    /// is false writes false back at once. The repeated notification stops there, because false AND
    /// anything is still false and the setter ignores equal values. Turning traffic routing back on
    /// does not restore local network access.
    /// </summary>
    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(AllowTrafficRouting) when !AllowTrafficRouting:
                AllowLocalNetworkAccess = false;
                break;
            case nameof(AllowLocalNetworkAccess):
                AllowLocalNetworkAccess &= ShowAllowNetworkAccess;
                break;
        }
    }
}
