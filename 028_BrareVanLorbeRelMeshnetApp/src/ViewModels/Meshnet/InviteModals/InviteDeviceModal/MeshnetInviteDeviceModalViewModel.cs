/*
 * Drives the modal that sends a Meshnet invitation to an email address, along with four permission
 * toggles. Each activation resets the toggles and the button, and reads from feature config
 * whether the local network option is shown. A PropertyChanged handler then does two jobs: it ties
 * local network access to traffic routing and to that flag, and it republishes a button-enable
 * message whenever Email changes. The constructor subscribes Handle to that same message, so the
 * primary button's enabled state goes out through the event facade and comes back in. InviteDevice
 * validates the email, calls the invite service, and sends the returned status either to an inline
 * error section or to the success path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Theming;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using BrareVan.LorbeRel.Common.Attributes;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.App.Validation;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Validation;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.InviteModals.InviteDeviceModal;

/// <summary>
/// Screen for the invite form; it uses Validate, GetFirstError and ClearErrors from its
/// ValidationScreen base for the email check.
/// </summary>
[ExcludeFromCodeCoverage(Justification = AttributeJustification.UiComponent)]
internal class MeshnetInviteDeviceModalViewModel : ValidationScreen
{
    /// <summary>
    /// Holds one email rule. The rule reads Email through a lambda, so each Validate call checks
    /// the value at that moment, not the value at construction.
    /// </summary>
    private readonly Validator _validator;
    private readonly IMeshnetServiceInvites _meshnetServiceInvites;
    private readonly IEventFacade _eventFacade;
    private readonly ISharedFeatureConfig _sharedFeatureConfig;
    private readonly IDialogService _dialogService;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<MeshnetInviteDeviceModalViewModel> _logger;
    private readonly ILoggerFactory _loggerFactory;
    /// <summary>
    /// Raised with the invited email after a Success status, and only once the success path
    /// (refresh, popup, close, analytics) has finished.
    /// </summary>
    public event EventHandler<string>? SendInviteSuccess;
    private bool _isError;
    /// <summary>
    /// Together with _allowTrafficRouting, _allowLocalNetworkAccess and _allowFileSharing, this
    /// backs the permission flags passed to the invite service.
    /// </summary>
    private bool _allowIncomingConnection;
    private bool _allowTrafficRouting;
    private bool _allowLocalNetworkAccess;
    /// <summary>
    /// Comes from feature config at activation. While it is false, OnPropertyChanged forces
    /// AllowLocalNetworkAccess back to false.
    /// </summary>
    private bool _showAllowNetworkAccess;
    /// <summary>
    /// Inline email validation message, set by ValidateInput and cleared by CleanValidationErrors.
    /// </summary>
    private string _error;
    /// <summary>
    /// With _errorHeader, this holds the text of the error section shown after a failed service
    /// call. FailedToSendInvite fills them and CloseErrorSection clears them.
    /// </summary>
    private string _invitationError;
    private string _errorHeader;
    private bool _errorSectionVisible;
    private string _email;
    private bool _isLoading;
    private string _primaryButtonText;
    private bool _isEnabledPrimaryButton;
    private bool _allowFileSharing;
    private Theme _currentTheme;


    /// <summary>
    /// Like every setter here, it returns early when the value is unchanged, so PropertyChanged
    /// fires only on a real change. OnPropertyChanged relies on this to stop re-entering itself.
    /// </summary>
    public bool IsError
    {
        get => _isError;
        set
        {
            if (_isError == value)
            {
                return;
            }

            _isError = value;
            NotifyOfPropertyChange();
        }
    }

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
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
        }
    }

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
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Strings are compared ordinally, so a change of case alone still counts as a change and
    /// raises PropertyChanged.
    /// </summary>
    public string Error
    {
        get => _error;
        set
        {
            if (string.Equals(_error, value, StringComparison.Ordinal))
            {
                return;
            }

            _error = value;
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
        }
    }

    public string Email
    {
        get => _email;
        set
        {
            if (string.Equals(_email, value, StringComparison.Ordinal))
            {
                return;
            }

            _email = value;
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
        }
    }

    public bool IsEnabledPrimaryButton
    {
        get => _isEnabledPrimaryButton;
        set
        {
            if (_isEnabledPrimaryButton == value)
            {
                return;
            }

            _isEnabledPrimaryButton = value;
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
        }
    }

    public Theme CurrentTheme
    {
        get => _currentTheme;
        set
        {
            if (_currentTheme == value)
            {
                return;
            }

            _currentTheme = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Every command is built by the command factory around the method of matching name. The four
    /// toggle commands only log a journey event.
    /// </summary>
    public IAsyncRelayCommand InviteDeviceCommand { get; }

    public IAsyncRelayCommand ToggleAllowFileSharingCommand { get; }

    public IAsyncRelayCommand ToggleAllowTrafficRoutingCommand { get; }

    public IAsyncRelayCommand ToggleAllowLocalNetworkAccessCommand { get; }

    public IAsyncRelayCommand ToggleAllowIncomingConnectionCommand { get; }
    public MeshnetInviteDeviceModalViewModel(
        IMeshnetServiceInvites meshnetServiceInvites,
        IEventFacade eventFacade,
        ISharedFeatureConfig sharedFeatureConfig,
        IDialogService dialogService,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory,
        ILogger<MeshnetInviteDeviceModalViewModel> logger,
        ILoggerFactory loggerFactory)
    {
        _meshnetServiceInvites = meshnetServiceInvites;
        _eventFacade = eventFacade;
        _validator = new Validator([
            new EmailValidationRule(() => Email, TranslationKeys.AuroraInviteModalInputPopUpWrongEmailErrorMessage.GetEnumValue())
        ]);

        // Subscribed here and removed only in Close. Handle also receives the messages this class
        // publishes itself when Email changes.
        _eventFacade.Subscribe<MeshnetInvitationPrimaryButtonEnable>(Handle);

        _sharedFeatureConfig = sharedFeatureConfig;
        _dialogService = dialogService;
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;
        _loggerFactory = loggerFactory;

        // Listening to its own changes lets the dependent-toggle and button rules below run after
        // any setter that actually changes a value.
        PropertyChanged += OnPropertyChanged;

        InviteDeviceCommand = commandFactory.Create(nameof(InviteDeviceCommand),
            InviteDevice);
        ToggleAllowFileSharingCommand =
            commandFactory.Create(nameof(ToggleAllowFileSharingCommand), ToggleAllowFileSharing);
        ToggleAllowTrafficRoutingCommand = commandFactory.Create(nameof(ToggleAllowTrafficRoutingCommand),
            ToggleAllowTrafficRouting);
        ToggleAllowLocalNetworkAccessCommand = commandFactory.Create(nameof(ToggleAllowLocalNetworkAccessCommand),
            ToggleAllowLocalNetworkAccess);
        ToggleAllowIncomingConnectionCommand = commandFactory.Create(nameof(ToggleAllowIncomingConnectionCommand),
            ToggleAllowIncomingConnection);
    }

    private void OnPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            // when disabling traffic routing toggle, local network access should be also disabled
            case nameof(AllowTrafficRouting):
                // Example: with local network access on, turning traffic routing off sets
                // AllowLocalNetworkAccess to false. That raises its own change and re-enters this
                // switch at the next case.
                if (!AllowTrafficRouting)
                {
                    AllowLocalNetworkAccess = false;
                }

                break;
            case nameof(AllowLocalNetworkAccess):
                // Re-enters through the setter when the value changes. Example: with
                // ShowAllowNetworkAccess false, turning local access on gives true && false =
                // false. The setter raises another change, which computes false again, and the
                // equality guard ends the loop.
                AllowLocalNetworkAccess = AllowLocalNetworkAccess && ShowAllowNetworkAccess;
                break;
            // allow to enable/disable primary button during any errors shows
            // error trigger is email changed
            case nameof(Email):
                {
                    // Any edit to the email clears a shown validation message straight away,
                    // instead of waiting for the next invite attempt.
                    if (IsError)
                    {
                        CleanValidationErrors();
                    }

                    // Publishes enable=true when Email has text and false otherwise. The publish
                    // is not awaited; SafeIgnore is given the logger for the returned task.
                    if (!Email.IsNullOrEmpty())
                    {
                        _eventFacade.PublishAsync(new MeshnetInvitationPrimaryButtonEnable(true))
                            .SafeIgnore(_logger);
                        break;
                    }

                    _eventFacade.PublishAsync(new MeshnetInvitationPrimaryButtonEnable(false))
                        .SafeIgnore(_logger);
                    break;
                }
        }
    }

    /// <summary>
    /// Resets the form on every activation. Traffic routing is set false before local network
    /// access, and the button starts disabled until Email gets text. The network-access flag is
    /// awaited last, after which leftover validation errors are cleared.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        AllowIncomingConnection = true;
        AllowTrafficRouting = false;
        AllowLocalNetworkAccess = false;
        AllowFileSharing = true;
        PrimaryButtonText = TranslationKeys.Invite.GetEnumValue();
        IsEnabledPrimaryButton = false;
        ShowAllowNetworkAccess = await _sharedFeatureConfig.IsLocalNetworkAccessEnabled(cancellationToken);
        CleanValidationErrors();
    }

    /// <summary>
    /// Logs on or off according to the property's current value. None of the four toggle methods
    /// changes its property.
    /// </summary>
    public Task ToggleAllowIncomingConnection(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowIncomingConnection
            ? "LinkedDevicesAllowIncomingConnectionToggledOn"
            : "LinkedDevicesAllowIncomingConnectionToggledOff");
        return Task.CompletedTask;
    }

    public Task ToggleAllowTrafficRouting(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowTrafficRouting
            ? "LinkedDevicesAllowTrafficRoutingToggledOn"
            : "LinkedDevicesAllowTrafficRoutingToggledOff");
        return Task.CompletedTask;
    }

    public Task ToggleAllowLocalNetworkAccess(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowLocalNetworkAccess
            ? "LinkedDevicesAllowLocalNetworkAccessToggledOn"
            : "LinkedDevicesAllowLocalNetworkAccessToggledOff");
        return Task.CompletedTask;
    }

    public Task ToggleAllowFileSharing(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowFileSharing
            ? "LinkedDevicesAllowFileSharingToggledOn"
            : "LinkedDevicesAllowFileSharingToggledOff");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Logs the click and stops at a failed validation, leaving the inline error shown. Otherwise
    /// it sends the email and all four flags to the invite service and passes the returned status
    /// on.
    /// </summary>
    public async Task InviteDevice(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("LinkedDevicesInviteDeviceClicked");
        if (!ValidateInput())
        {
            return;
        }

        // IsLoading is raised before the awaited service call and lowered in
        // HandleInviteDeviceResponse.
        IsLoading = true;
        IsEnabledPrimaryButton = true;
        var meshnetReturnStatus = await _meshnetServiceInvites.InviteDevice(
            Email,
            AllowIncomingConnection,
            AllowTrafficRouting,
            AllowLocalNetworkAccess,
            AllowFileSharing);
        await HandleInviteDeviceResponse(meshnetReturnStatus);
    }

    /// <summary>
    /// Only Error and Success change state. For any other status nothing happens, so IsLoading
    /// stays true. On Success, the popup path, which also closes this modal, is awaited before
    /// SendInviteSuccess fires.
    /// </summary>
    public async Task HandleInviteDeviceResponse(MeshnetReturnStatusWithError meshnetReturnStatus)
    {
        switch (meshnetReturnStatus.Status)
        {
            case MeshnetReturnStatus.Error:
                await HandleInviteDeviceResponseError(meshnetReturnStatus.ErrorCode);
                IsLoading = false;
                break;
            case MeshnetReturnStatus.Success:
                await ShowSuccessPopup();
                SendInviteSuccess?.Invoke(this, Email);
                IsLoading = false;
                break;
        }
    }

    /// <summary>
    /// Maps a service error code to a title and description translation pair for the inline error
    /// section. Each of the five listed codes has its own pair.
    /// </summary>
    public async Task HandleInviteDeviceResponseError(int errorCode)
    {
        switch (errorCode)
        {
            case 101121:
                FailedToSendInvite(
                    TranslationKeys.AuroraInviteModalErrorExceedingDeviceNumberPopUpTitle
                        .GetEnumValue(),
                    TranslationKeys.AuroraInviteModalErrorExceedingDeviceNumberPopUpDescription
                        .GetEnumValue());
                break;
            case 101116:
                FailedToSendInvite(
                    TranslationKeys.DeviceConnectedWarningErrorTitle.GetEnumValue(),
                    TranslationKeys.DeviceConnectedWarningErrorMessage.GetEnumValue());
                break;
            case 101108:
                FailedToSendInvite(
                    TranslationKeys.VpnRunningErrorTitle.GetEnumValue(),
                    TranslationKeys.VpnRunningErrorMessage.GetEnumValue());
                break;
            case 101118:
                FailedToSendInvite(
                    TranslationKeys.AuroraInviteModalErrorInvitationFailedPopUpTitle.GetEnumValue(),
                    TranslationKeys.AuroraInviteModalPopup15howErrorWithAutorun.GetEnumValue());
                break;
            case 101101:
                FailedToSendInvite(
                    TranslationKeys.AuroraInviteModalErrorAutorunSetupFailedTitle
                        .GetEnumValue(),
                    TranslationKeys.AuroraInviteModalErrorAutorunSetupFailedDescription
                        .GetEnumValue());
                break;
            // Any code not listed above, including 0, gets the generic invitation-failed title and
            // description.
            default:
                FailedToSendInvite(
                    TranslationKeys.AuroraInviteModalErrorInvitationFailedPopUpTitle
                        .GetEnumValue(),
                    TranslationKeys.AuroraInviteModalErrorInvitationFailedPopUpDescription
                        .GetEnumValue());
                break;
        }
    }

    /// <summary>
    /// Hides the error section and empties both texts set by FailedToSendInvite. The inline email
    /// error is left as it is.
    /// </summary>
    public void CloseErrorSection()
    {
        ErrorSectionVisible = false;
        ErrorHeader = string.Empty;
        InvitationError = string.Empty;
    }

    /// <summary>
    /// The guard compares against the translated GotIt text. While that text is shown, incoming
    /// enable or disable messages are ignored and the button keeps its state.
    /// </summary>
    public async Task Handle(MeshnetInvitationPrimaryButtonEnable message, CancellationToken cancellationToken)
    {
        // allow to dynamically enable/disable primary button only modal is in invite state
        // it's not allowed to dynamically enable/disable primary button when needed to show "GotIt" button after error
        if (PrimaryButtonText != TranslationKeys.GotIt.GetEnumValue())
        {
            IsEnabledPrimaryButton = message.IsEnabled;
        }
    }

    /// <summary>
    /// Logs the cancel event, then goes through Close so the message subscription is removed as
    /// well.
    /// </summary>
    public async Task CloseAndFireUserJourneyEvent()
    {
        _logger.LogUserJourneyEvent("LinkedDevicesInviteDeviceCancelClicked");
        await Close();
    }

    /// <summary>
    /// This and the three following methods each log their own journey event, then await the
    /// matching documentation page from the URL handler.
    /// </summary>
    public async Task OpenAllowReceivingFilesPermissionUrl()
    {
        _logger.LogUserJourneyEvent("MeshnetInviteDeviceFileSharingHyperlinkClicked");
        await _documentationUrlsHandler.OpenMeshnetFileSharingPermissionPage();
    }

    public async Task OpenAllowRemoteAccessPermissionUrl()
    {
        _logger.LogUserJourneyEvent("MeshnetInviteDeviceRemoteAccessHyperlinkClicked");
        await _documentationUrlsHandler.OpenMeshnetRemoteAccessPermissionPage();
    }

    public async Task OpenAllowTrafficRoutingPermissionUrl()
    {
        _logger.LogUserJourneyEvent("MeshnetInviteDeviceTrafficRoutingHyperlinkClicked");
        await _documentationUrlsHandler.OpenMeshnetTrafficRoutingPermissionPage();
    }

    public async Task OpenAllowLocalNetworkPermissionUrl()
    {
        _logger.LogUserJourneyEvent("MeshnetInviteDeviceLocalNetworkHyperlinkClicked");
        await _documentationUrlsHandler.OpenMeshnetLocalNetworkAccessPermissionPage();
    }

    /// <summary>
    /// Returns true when the email passes. Old errors are cleared first, so only the result of this
    /// run is shown. On failure, Error gets the first reported message, with the wrong-email text
    /// passed to GetFirstError, and IsError is raised.
    /// </summary>
    private bool ValidateInput()
    {
        CleanValidationErrors();
        var errors = Validate(_validator);
        var validationError = errors.Count > 0;
        if (validationError)
        {
            Error = GetFirstError(errors, TranslationKeys.AuroraInviteModalInputPopUpWrongEmailErrorMessage.GetEnumValue());
            IsError = true;
        }

        return !validationError;
    }

    /// <summary>
    /// Runs at activation, before each validation and on email edits while an error shows. It
    /// resets the local error text and flag and the base class's errors.
    /// </summary>
    private void CleanValidationErrors()
    {
        Error = string.Empty;
        IsError = false;
        ClearErrors();
    }

    /// <summary>
    /// Touches only the error-section properties, so the inline validation error and this section
    /// can be shown or hidden independently.
    /// </summary>
    private void FailedToSendInvite(string errorHeader, string error)
    {
        ErrorSectionVisible = true;
        ErrorHeader = errorHeader;
        InvitationError = error;
    }

    /// <summary>
    /// Order matters here. The invitation list refresh is awaited first, then the success modal
    /// opens, then this modal unsubscribes and closes, and the analytics event is published last.
    /// </summary>
    public async Task ShowSuccessPopup()
    {
        await _eventFacade.PublishAsync(new RefreshMeshnetInvitationList());
        // ShowModal is not awaited; SafeIgnore is given the logger. Close therefore runs while the
        // success modal is still open.
        _dialogService
            .ShowModal(new MeshnetInviteDeviceSuccessModalViewModel(Email,
                _loggerFactory.CreateLogger<MeshnetInviteDeviceSuccessModalViewModel>()))
            .SafeIgnore(_logger);
        await Close();
        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "invitation_sent",
            "link_devices_screen"));
    }

    /// <summary>
    /// Drops the subscription made in the constructor before asking Caliburn.Micro to close the
    /// screen.
    /// </summary>
    private async Task Close()
    {
        _eventFacade.Unsubscribe<MeshnetInvitationPrimaryButtonEnable>(Handle);
        await TryCloseAsync();
    }
}
