/*
 * Backs the dialog for accepting or declining a Meshnet invitation identified by an invite token.
 * On activation it sets default permission toggles and reads from shared feature configuration
 * whether the local network option is shown; a PropertyChanged handler then keeps the toggles
 * consistent as they change. AcceptInvitation sends the token and the four permission flags to the
 * invite service, asks for the invitation list to refresh, and maps the result either to closing
 * the dialog or to error text, sometimes replacing this dialog with a separate error or
 * expired-invite modal. RejectInvitation declines the invite and closes.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using LorbeRel.Resources;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.InviteModals.AcceptInviteModal;

internal class OldMeshnetAcceptInviteModalViewModel : Screen
{
    /// <summary>
    /// Error codes compared against MeshnetReturnStatusWithError.ErrorCode; the first three pick
    /// messages in HandleInvitationError, and the last is treated by RejectInvitation like a
    /// successful decline.
    /// </summary>
    private const int DeviceInvitationExpiredErrorCode = 101111;
    private const int DeviceDoesNotExistErrorCode = 101121;
    private const int DeviceOnNetworkErrorCode = 101122;
    private const int InvitationDoesNotExistAnymoreErrorCode = 101107;

    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    private readonly IDialogService _dialogService;
    /// <summary>
    /// Identifies the invitation for both the AcceptInvite and RejectInvite calls; set once in the
    /// constructor.
    /// </summary>
    private readonly string _inviteToken;
    private readonly IMeshnetServiceInvites _meshnetServiceInvites;
    private readonly ILogger<OldMeshnetAcceptInviteModalViewModel> _logger;

    private string _invitationError = string.Empty;
    private string _errorHeader = string.Empty;
    private bool _allowIncomingConnection;
    private bool _allowTrafficRouting;
    private bool _showAllowNetworkAccess;
    private bool _allowLocalNetworkAccess;
    private bool _errorSectionVisible;
    private bool _isLoading;
    /// <summary>
    /// Starts out null; it is assigned only on the generic error path, right before its value is
    /// passed to the error popup.
    /// </summary>
    private string _primaryButtonText;
    private bool _allowFileSharing;

    public OldMeshnetAcceptInviteModalViewModel(
        IEventFacade eventFacade,
        string email,
        string inviteToken,
        IMeshnetServiceInvites meshnetServiceInvites,
        IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig,
        IDialogService dialogService,
        ILogger<OldMeshnetAcceptInviteModalViewModel> logger,
        ICommandFactory commandFactory)
    {
        Email = email;
        _inviteToken = inviteToken;
        _meshnetServiceInvites = meshnetServiceInvites;
        _eventFacade = eventFacade;
        _sharedFeatureConfig = sharedFeatureConfig;
        _dialogService = dialogService;
        _logger = logger;

        // Subscribes the view model to its own change notifications so HandlePropertyChanged can
        // enforce the dependencies between toggles; every setter below raises through
        // NotifyOfPropertyChange.
        PropertyChanged += HandlePropertyChanged;

        // Each toggle command only logs or reports analytics; the toggle value itself changes
        // through the bound property, never through the command.
        ToggleAllowFileSharingCommand = commandFactory.Create(nameof(ToggleAllowFileSharingCommand), ToggleAllowFileSharing);
        ToggleAllowTrafficRoutingCommand = commandFactory.Create(nameof(ToggleAllowTrafficRoutingCommand), ToggleAllowTrafficRouting);
        ToggleAllowLocalNetworkAccessCommand = commandFactory.Create(nameof(ToggleAllowLocalNetworkAccessCommand), ToggleAllowLocalNetworkAccess);
        ToggleAllowIncomingConnectionCommand = commandFactory.Create(nameof(ToggleAllowIncomingConnectionCommand), ToggleAllowIncomingConnection);
    }

    public string Email { get; }

    public bool AllowIncomingConnection
    {
        get => _allowIncomingConnection;
        set
        {
            // Setters return early on an unchanged value, so no notification is raised and
            // HandlePropertyChanged is not entered again; the other properties follow the same
            // pattern.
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
    /// Controls whether the local network access option is visible; HandlePropertyChanged also uses
    /// it to force AllowLocalNetworkAccess back to false while the option is hidden.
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
            // Ordinal comparison, so strings that differ only in case count as a change.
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

    /// <summary>
    /// Set at the start of AcceptInvitation and cleared when a Success or Failure result is
    /// handled.
    /// </summary>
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
    /// Defaults are reapplied on every activation, so a reopened dialog starts from the same toggle
    /// states. Each assignment passes through HandlePropertyChanged, which reads
    /// ShowAllowNetworkAccess as it stands at that moment.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        AllowIncomingConnection = true;
        AllowTrafficRouting = false;
        AllowLocalNetworkAccess = true;
        AllowFileSharing = true;
        // Read from CurrentValue, so a configuration change takes effect the next time the dialog
        // activates.
        ShowAllowNetworkAccess = _sharedFeatureConfig.CurrentValue.MeshnetLocalNetworkAccess;

        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Window, "join_meshnet"));
    }

    public Task ToggleAllowIncomingConnection(CancellationToken ct)
    {
        // Logs the property's value at the moment the command runs; the command itself does not
        // change it.
        _logger.LogUserJourneyEvent(AllowIncomingConnection ? "InvitedDeviceAllowIncomingConnectionToggledOn" : "InvitedDeviceAllowIncomingConnectionToggledOff");
        return Task.CompletedTask;
    }

    public Task ToggleAllowTrafficRouting(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowTrafficRouting ? "InvitedDeviceAllowTrafficRoutingToggledOn" : "InvitedDeviceAllowTrafficRoutingToggledOff");
        // Only this toggle also publishes an analytics event, passing on the command's
        // cancellation token.
        return _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Toggle, "allow_traffic_routing"), ct);
    }

    public Task ToggleAllowLocalNetworkAccess(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowLocalNetworkAccess ? "InvitedDeviceAllowLocalNetworkAccessToggledOn" : "InvitedDeviceAllowLocalNetworkAccessToggledOff");
        return Task.CompletedTask;
    }

    public Task ToggleAllowFileSharing(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowFileSharing ? "InvitedDeviceAllowFileSharingToggledOn" : "InvitedDeviceAllowFileSharingToggledOff");
        return Task.CompletedTask;
    }

    /// <summary>
    /// The four flags are sent as they stand, after HandlePropertyChanged has applied its rules.
    /// The invitation list refresh is published before the result is examined, so it happens for
    /// success and failure alike.
    /// </summary>
    public async Task AcceptInvitation()
    {
        _logger.LogUserJourneyEvent("AcceptDeviceInvitationClicked");

        IsLoading = true;

        var meshnetReturnStatus = await _meshnetServiceInvites.AcceptInvite(
            _inviteToken,
            AllowIncomingConnection,
            AllowTrafficRouting,
            AllowLocalNetworkAccess,
            AllowFileSharing);

        await _eventFacade.Publish(new RefreshMeshnetInvitationList());

        await HandleAcceptResponse(meshnetReturnStatus);
    }

    private async Task HandleAcceptResponse(MeshnetReturnStatusWithError meshnetReturnStatus)
    {
        // Failure goes to the error-code mapping; Success clears the loading state, reports an
        // accept event without awaiting it and closes the dialog.
        var returnStatus = meshnetReturnStatus.Status;
        switch (returnStatus)
        {
            case MeshnetReturnStatus.Failure:
                await HandleInvitationError(meshnetReturnStatus.ErrorCode);
                break;
            case MeshnetReturnStatus.Success:
                IsLoading = false;
                _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Toggle, "accept", "join_meshnet")).SafeIgnore(_logger);
                await TryCloseAsync();
                break;
        }
    }

    /// <summary>
    /// Each known error code gets its own header and body text written into the error section; any
    /// other code gets generic text plus a button label, an analytics event and the separate error
    /// popup. IsLoading is cleared after whichever branch ran.
    /// </summary>
    private async Task HandleInvitationError(int errorCode)
    {
        switch (errorCode)
        {
            case DeviceDoesNotExistErrorCode:
                FailedToAcceptInvite(TranslationKeys.ErrorHeader.GetEnumValue(), TranslationKeys.ErrorReason.GetEnumValue());
                break;
            case DeviceInvitationExpiredErrorCode:
                // After the text is set, this dialog closes and an expired-invite modal is shown
                // in its place.
                FailedToAcceptInvite(TranslationKeys.MeshnetDeviceAlreadyOnMeshnet.GetEnumValue(), TranslationKeys.MeshnetInvitationExpired.GetEnumValue());
                await ShowExpiredPopup();
                break;
            case DeviceOnNetworkErrorCode:
                FailedToAcceptInvite(TranslationKeys.MeshnetDeviceAlreadyJoinedTitle.GetEnumValue(), TranslationKeys.MeshnetDeviceAlreadyJoinedMessage.GetEnumValue());
                break;
            default:
                FailedToAcceptInvite(TranslationKeys.GeneralMeshnetError.GetEnumValue(), TranslationKeys.GeneralMeshnetGenericErrorDescription.GetEnumValue());
                // Set before ShowErrorPopup because the popup copies the header, error and button
                // text from this view model when it is built.
                PrimaryButtonText = TranslationKeys.Error.GetEnumValue();
                await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Window, "invitation_no_longer_active", "link_devices_screen"));
                await ShowErrorPopup();
                break;
        }

        IsLoading = false;
    }

    /// <summary>
    /// The invitation list is refreshed when the decline succeeded or when the service reports that
    /// the invitation no longer exists; the decline analytics event and the close happen whatever
    /// the service returned.
    /// </summary>
    public async Task RejectInvitation()
    {
        _logger.LogUserJourneyEvent("RejectDeviceInvitationClicked");

        var meshnetReturnStatus = await _meshnetServiceInvites.RejectInvite(_inviteToken).ConfigureAwait(false);

        if (meshnetReturnStatus.Status == MeshnetReturnStatus.Success || meshnetReturnStatus.ErrorCode == InvitationDoesNotExistAnymoreErrorCode)
        {
            _eventFacade.Publish(new RefreshMeshnetInvitationList()).SafeIgnore(_logger);
        }

        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Toggle, "decline", "join_meshnet")).SafeIgnore(_logger);
        await TryCloseAsync();
    }

    /// <summary>
    /// Shows the error section and fills its header and body; called once per failure by
    /// HandleInvitationError.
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
    /// Closes this dialog first, then opens the error modal without awaiting it; a failure of the
    /// modal task goes to the logger. The modal receives the current ErrorHeader, InvitationError
    /// and PrimaryButtonText values.
    /// </summary>
    private async Task ShowErrorPopup()
    {
        await TryCloseAsync();
        _dialogService.ShowModal(new OldMeshnetAcceptPopupErrorModalViewModel(ErrorHeader, InvitationError, PrimaryButtonText)).SafeIgnore(_logger);
    }

    /// <summary>
    /// Same close-then-open order as ShowErrorPopup, for the expired-invite modal, which takes no
    /// data.
    /// </summary>
    private async Task ShowExpiredPopup()
    {
        await TryCloseAsync();
        _dialogService.ShowModal(new OldMeshnetExpiredInviteModalViewModel()).SafeIgnore(_logger);
    }

    /// <summary>
    /// Enforces two rules: turning traffic routing off also turns local network access off, and
    /// local network access can stay on only while ShowAllowNetworkAccess is true.
    /// </summary>
    private void HandlePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(AllowTrafficRouting):
                if (!AllowTrafficRouting)
                {
                    // Setting false here raises its own change for AllowLocalNetworkAccess, which
                    // then passes through the case below.
                    AllowLocalNetworkAccess = false;
                }
                break;

            case nameof(AllowLocalNetworkAccess):
                // Example: with ShowAllowNetworkAccess false, turning access on gives true & false
                // = false; the setter raises one more change, that pass computes false & false =
                // false, the setter sees no change and the chain stops.
                AllowLocalNetworkAccess &= ShowAllowNetworkAccess;
                break;
        }
    }
}
