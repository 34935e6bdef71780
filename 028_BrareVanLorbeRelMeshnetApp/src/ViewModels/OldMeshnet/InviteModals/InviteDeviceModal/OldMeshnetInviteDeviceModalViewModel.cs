/*
 * Drives the invite-a-device modal. The user enters an email and sets four permission toggles;
 * InviteDevice validates the email, sends the invite through IMeshnetServiceInvites, and routes
 * the returned status to either the success flow or an error section. The primary button's enabled
 * state goes round a loop through the event facade: edits to Email publish
 * MeshnetInvitationPrimaryButtonEnable, and this same instance, subscribed in its constructor,
 * receives it in Handle. The instance also watches its own property changes so that local network
 * access stays tied to traffic routing and to the feature flag. Both the cancel path and the
 * success path close through Close, which drops the subscription before closing the screen.
 */
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.App.Validation;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Validation;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.InviteModals.InviteDeviceModal;

/// <summary>
/// Derives from ValidationScreen, whose Validate, GetFirstError and ClearErrors hold the email
/// validation state used by ValidateInput and CleanValidationErrors.
/// </summary>
internal class OldMeshnetInviteDeviceModalViewModel : ValidationScreen
{
    private readonly Validator _validator;
    private readonly IMeshnetServiceInvites _meshnetServiceInvites;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    private readonly global::LorbeRel.Application.UIServices.Navigation.Dialog.IDialogService _dialogService;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<OldMeshnetInviteDeviceModalViewModel> _logger;
    private readonly ILoggerFactory _loggerFactory;

    private bool _isError;
    private bool _allowIncomingConnection;
    private bool _allowTrafficRouting;
    private bool _allowLocalNetworkAccess;
    private bool _showAllowNetworkAccess;
    private string _error = string.Empty;
    private string _invitationError = string.Empty;
    private string _errorHeader = string.Empty;
    private bool _errorSectionVisible;
    private string _email = string.Empty;
    private bool _isLoading;
    private string _primaryButtonText = string.Empty;
    private bool _isEnabledPrimaryButton;
    private bool _allowFileSharing;
    private global::RalsaFen.Controls.Theming.Theme _currentTheme;

    /// <summary>
    /// Raised with the invited email only after a Success status, once the success popup flow has
    /// finished.
    /// </summary>
    public event EventHandler<string>? SendInviteSuccess;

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
            NotifyOfPropertyChange(nameof(IsError));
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

    /// <summary>
    /// Set from the feature flag on activation. While it is false, the property handler forces
    /// AllowLocalNetworkAccess back to false.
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
            NotifyOfPropertyChange(nameof(Error));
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
            NotifyOfPropertyChange(nameof(Email));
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
            NotifyOfPropertyChange(nameof(IsEnabledPrimaryButton));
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

    public global::RalsaFen.Controls.Theming.Theme CurrentTheme
    {
        get => _currentTheme;

        set
        {
            if (_currentTheme == value)
            {
                return;
            }

            _currentTheme = value;
            NotifyOfPropertyChange(nameof(CurrentTheme));
        }
    }

    public IAsyncRelayCommand InviteDeviceCommand { get; }

    public IAsyncRelayCommand ToggleAllowFileSharingCommand { get; }

    public IAsyncRelayCommand ToggleAllowTrafficRoutingCommand { get; }

    public IAsyncRelayCommand ToggleAllowLocalNetworkAccessCommand { get; }

    public IAsyncRelayCommand ToggleAllowIncomingConnectionCommand { get; }

    public OldMeshnetInviteDeviceModalViewModel(
        IMeshnetServiceInvites meshnetServiceInvites,
        IEventFacade eventFacade,
        IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig,
        global::LorbeRel.Application.UIServices.Navigation.Dialog.IDialogService dialogService,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory,
        ILogger<OldMeshnetInviteDeviceModalViewModel> logger,
        ILoggerFactory loggerFactory)
    {
        _meshnetServiceInvites = meshnetServiceInvites;
        _eventFacade = eventFacade;

        // The rule reads Email through a lambda, so each validation checks the text as it is then,
        // not the empty value at construction.
        _validator = new Validator(new EmailValidationRule(() => Email, TranslationKeys.MeshnetInvitationInvitationErrorInvalidEmailFormat.GetEnumValue()));

        // The subscription lives until Close removes it, so this instance receives the button
        // messages it publishes itself while the modal is open.
        _eventFacade.Subscribe<MeshnetInvitationPrimaryButtonEnable>(Handle);

        _sharedFeatureConfig = sharedFeatureConfig;
        _dialogService = dialogService;
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;
        _loggerFactory = loggerFactory;

        // The instance handles its own change notifications, so the setters below can trigger
        // further property changes through HandlePropertyChanged.
        PropertyChanged += HandlePropertyChanged;

        InviteDeviceCommand = commandFactory.Create(nameof(InviteDeviceCommand), InviteDevice);
        ToggleAllowFileSharingCommand = commandFactory.Create(nameof(ToggleAllowFileSharingCommand), ToggleAllowFileSharing);
        ToggleAllowTrafficRoutingCommand = commandFactory.Create(nameof(ToggleAllowTrafficRoutingCommand), ToggleAllowTrafficRouting);
        ToggleAllowLocalNetworkAccessCommand = commandFactory.Create(nameof(ToggleAllowLocalNetworkAccessCommand), ToggleAllowLocalNetworkAccess);
        ToggleAllowIncomingConnectionCommand = commandFactory.Create(nameof(ToggleAllowIncomingConnectionCommand), ToggleAllowIncomingConnection);
    }

    private void HandlePropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            // Turning traffic routing off also clears local network access. For example, routing
            // going from true to false while access is true leaves both false.
            case nameof(AllowTrafficRouting):
                if (!AllowTrafficRouting)
                {
                    AllowLocalNetworkAccess = false;
                }
                break;
            case nameof(AllowLocalNetworkAccess):
                // This clamps access to the feature flag. With ShowAllowNetworkAccess false,
                // setting access to true re-enters this handler and the &= writes false. The next
                // pass computes false again, and the setter's equality check returns, so the
                // recursion stops.
                AllowLocalNetworkAccess &= ShowAllowNetworkAccess;
                break;
            case nameof(Email):
                // Any edit clears a shown validation error so the old message does not stay while
                // the user retypes.
                if (IsError)
                {
                    CleanValidationErrors();
                }

                // The button state is published rather than set directly, so it reaches Handle and
                // its Back-text check. An empty email, such as after clearing the field, disables
                // the button.
                if (!Email.IsNullOrEmpty())
                {
                    _eventFacade.Publish(new MeshnetInvitationPrimaryButtonEnable(true)).SafeIgnore(_logger);
                }
                else
                {
                    _eventFacade.Publish(new MeshnetInvitationPrimaryButtonEnable(false)).SafeIgnore(_logger);
                }
                break;
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Each activation resets all four toggles and the button, so a reopened modal starts from
        // these defaults and not from earlier choices. Email is not reset here.
        await base.OnActivateAsync(cancellationToken);
        AllowIncomingConnection = true;
        AllowTrafficRouting = false;
        // Access is cleared explicitly because the routing handler runs only when routing actually
        // changes from true to false.
        AllowLocalNetworkAccess = false;
        AllowFileSharing = true;
        PrimaryButtonText = TranslationKeys.MeshnetInvitationActionSendInvite.GetEnumValue();
        IsEnabledPrimaryButton = false;
        // Read from CurrentValue at each activation, so a later config value applies the next time
        // the modal activates.
        ShowAllowNetworkAccess = _sharedFeatureConfig.CurrentValue.MeshnetLocalNetworkAccess;
        CleanValidationErrors();
    }

    /// <summary>
    /// Does not change AllowIncomingConnection. It only logs an on or off event chosen by the
    /// property's current value and completes at once.
    /// </summary>
    public Task ToggleAllowIncomingConnection(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowIncomingConnection
            ? "LinkedDevicesAllowIncomingConnectionToggledOn"
            : "LinkedDevicesAllowIncomingConnectionToggledOff");

        return Task.CompletedTask;
    }

    /// <summary>
    /// Same pattern as the incoming-connection toggle: it logs by the current traffic routing value
    /// and nothing else.
    /// </summary>
    public Task ToggleAllowTrafficRouting(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowTrafficRouting
            ? "LinkedDevicesAllowTrafficRoutingToggledOn"
            : "LinkedDevicesAllowTrafficRoutingToggledOff");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Logs by the current local network access value, which the property handler may already have
    /// forced to false.
    /// </summary>
    public Task ToggleAllowLocalNetworkAccess(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowLocalNetworkAccess
            ? "LinkedDevicesAllowLocalNetworkAccessToggledOn"
            : "LinkedDevicesAllowLocalNetworkAccessToggledOff");

        return Task.CompletedTask;
    }

    /// <summary>
    /// Logs by the current file sharing value and completes at once.
    /// </summary>
    public Task ToggleAllowFileSharing(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowFileSharing
            ? "LinkedDevicesAllowFileSharingToggledOn"
            : "LinkedDevicesAllowFileSharingToggledOff");
        return Task.CompletedTask;
    }

    public async Task InviteDevice(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("LinkedDevicesInviteDeviceClicked");

        // On validation failure the method returns before any service call, leaving IsLoading
        // false and the error text set by ValidateInput.
        if (!ValidateInput())
        {
            return;
        }

        // IsLoading goes back to false in HandleInviteDeviceResponse for the Success and Error
        // statuses.
        IsLoading = true;
        IsEnabledPrimaryButton = true;

        // Sends the four flags as they are at click time. After the default activation that is
        // incoming true, routing false, local network false and file sharing true.
        var meshnetServiceInviteResponse = await _meshnetServiceInvites.InviteDevice(
            Email,
            AllowIncomingConnection,
            AllowTrafficRouting,
            AllowLocalNetworkAccess,
            AllowFileSharing);

        await HandleInviteDeviceResponse(meshnetServiceInviteResponse);
    }

    /// <summary>
    /// A status other than Success or Error matches neither case, so the method returns without
    /// changing any state.
    /// </summary>
    public async Task HandleInviteDeviceResponse(LorbeRel.Meshnet.Contracts.Models.MeshnetReturnStatusWithError meshnetReturnStatus)
    {
        switch (meshnetReturnStatus.Status)
        {
            case LorbeRel.Meshnet.Contracts.Models.MeshnetReturnStatus.Success:
                {
                    // The popup flow awaits TryCloseAsync before SendInviteSuccess is raised, so
                    // subscribers receive Email after this screen has been closed.
                    await ShowSuccessPopup();
                    SendInviteSuccess?.Invoke(this, Email);
                    IsLoading = false;
                    break;
                }

            case LorbeRel.Meshnet.Contracts.Models.MeshnetReturnStatus.Error:
                {
                    await HandleInviteDeviceResponseError(meshnetReturnStatus.ErrorCode);
                    IsLoading = false;
                    break;
                }
        }
    }

    /// <summary>
    /// Maps the service's integer error code to a title and message pair from TranslationKeys. Any
    /// code not listed, such as an unknown value, gets the generic failed-to-invite title and text.
    /// </summary>
    public async Task HandleInviteDeviceResponseError(int errorCode)
    {
        switch (errorCode)
        {
            case (int)StatusCode.DomainRegistered:
                FailedToSendInvite(
                    TranslationKeys.MeshnetInviteDeviceErrorDestinationHasAlreadyLinkedDevicesTitle.GetEnumValue(),
                    TranslationKeys.MeshnetInviteDeviceErrorDestinationHasAlreadyLinkedDevices.GetEnumValue());
                break;

            case (int)StatusCode.DomainAlreadyInvitedToMesh:
                FailedToSendInvite(
                    TranslationKeys.MeshnetInviteDeviceErrorAlreadyInvitedToMeshTitle.GetEnumValue(),
                    TranslationKeys.MeshnetInviteDeviceErrorAlreadyInvitedToMesh.GetEnumValue());
                break;
            case (int)StatusCode.MeshnetInviteFailed:
                FailedToSendInvite(
                    TranslationKeys.MeshnetInviteDeviceFailedToInviteTitle.GetEnumValue(),
                    TranslationKeys.MeshnetInviteDeviceFailedToInviteDescription.GetEnumValue());
                break;
            // Uses the same generic title as the default case, paired with the
            // enable-traffic-routing message.
            case (int)StatusCode.MeshnetTrafficRoutingRequired:
                FailedToSendInvite(
                    TranslationKeys.MeshnetInviteDeviceErrorFailedToInviteTitle.GetEnumValue(),
                    TranslationKeys.MeshnetInviteDeviceErrorEnableTrafficRouting.GetEnumValue());
                break;
            case (int)StatusCode.MeshnetMultiDeviceNotAllowed:
                FailedToSendInvite(
                    TranslationKeys.MeshnetInviteDeviceMultipleDevicesErrorTitle.GetEnumValue(),
                    TranslationKeys.MeshnetInviteDeviceMultipleDevicesErrorDescription.GetEnumValue());
                break;
            default:
                FailedToSendInvite(
                    TranslationKeys.MeshnetInviteDeviceErrorFailedToInviteTitle.GetEnumValue(),
                    TranslationKeys.MeshnetInviteDeviceErrorFailedToInvite.GetEnumValue());
                break;
        }
    }

    /// <summary>
    /// Receives the state published from the Email handler. The check leaves the button unchanged
    /// whenever its text equals the Back translation.
    /// </summary>
    public async Task Handle(MeshnetInvitationPrimaryButtonEnable message, CancellationToken cancellationToken)
    {
        if (PrimaryButtonText != TranslationKeys.Back.GetEnumValue())
        {
            IsEnabledPrimaryButton = message.IsEnabled;
        }
    }

    /// <summary>
    /// The cancel path logs first and then closes through Close, which also removes the event
    /// subscription.
    /// </summary>
    public async Task CloseAndFireUserJourneyEvent()
    {
        _logger.LogUserJourneyEvent("LinkedDevicesInviteDeviceCancelClicked");
        await Close();
    }

    /// <summary>
    /// Each hyperlink method logs its own event and hands the opening of the page to
    /// IMeshnetDocumentationUrlsHandler.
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
    /// Clears old errors first so a stale message cannot outlive a now-valid email. Returns true
    /// when the validator reports no errors. On failure it shows the first error, with the
    /// invalid-format text passed to GetFirstError as its second argument.
    /// </summary>
    private bool ValidateInput()
    {
        CleanValidationErrors();

        var validationResult = Validate(_validator);
        var isInvalid = validationResult.Count > 0;

        if (isInvalid)
        {
            Error = GetFirstError(validationResult, TranslationKeys.MeshnetInvitationInvitationErrorInvalidEmailFormat.GetEnumValue());
            IsError = true;
        }

        return !isInvalid;
    }

    /// <summary>
    /// Resets the local error text and the base class's error store through ClearErrors. The
    /// invitation error section filled by FailedToSendInvite is left as it is.
    /// </summary>
    private void CleanValidationErrors()
    {
        Error = string.Empty;
        IsError = false;
        ClearErrors();
    }

    /// <summary>
    /// Fills the server-side error section, which is separate from the email validation error shown
    /// through Error and IsError. Nothing in this class hides it again.
    /// </summary>
    private void FailedToSendInvite(string errorHeader, string error)
    {
        ErrorSectionVisible = true;
        ErrorHeader = errorHeader;
        InvitationError = error;
    }

    /// <summary>
    /// Runs in this order: refresh the invitation list, open the success modal with Email and a
    /// logger from the factory, close this screen, then publish the analytics event.
    /// </summary>
    public async Task ShowSuccessPopup()
    {
        await _eventFacade.Publish(new RefreshMeshnetInvitationList());
        _dialogService.ShowModal(new OldMeshnetInviteDeviceSuccessModalViewModel(
            Email,
            _loggerFactory.CreateLogger<OldMeshnetInviteDeviceSuccessModalViewModel>())).SafeIgnore(_logger);
        await Close();
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "invitation_sent", "link_devices_screen"));
    }

    /// <summary>
    /// Unsubscribes before closing so later MeshnetInvitationPrimaryButtonEnable messages no longer
    /// reach this closed instance.
    /// </summary>
    private async Task Close()
    {
        _eventFacade.Unsubscribe<MeshnetInvitationPrimaryButtonEnable>(Handle);
        await TryCloseAsync();
    }
}
