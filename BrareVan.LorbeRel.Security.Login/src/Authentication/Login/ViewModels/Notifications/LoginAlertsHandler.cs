/*
 * Shows login and registration failures as timed error notifications on the login UI.
 * SubscribeToErrors handles one pending error right away and then one more each time
 * AuthenticationErrorOccurred is published. Each pass pulls the oldest error from the shared
 * repository and picks the heading, text and an optional support link by error kind and API
 * result. Closing a notification asks the notification manager for the next one, so several
 * notifications are shown in turn. UnsubscribeToErrors stops listening and empties the repository.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Security.Authentication.ErrorsRepository;
using BrareVan.UI.Aurora.Controls.Notifications;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Security.Authentication.Login.ViewModels.Notifications;

public class LoginAlertsHandler : ILoginAlertsHandler
{
    private readonly INotificationManager _notificationManager;
    private readonly IAuthenticationErrorsRepository _authenticationErrorsRepository;
    private readonly ILoginNetworkStateHandler _loginNetworkStateHandler;
    private readonly IEventFacade _eventFacade;
    private readonly IBrowser _browser;
    private readonly ICommandFactory _commandFactory;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly ILoginTroubleshootingModalPresenter _loginTroubleshootingModalPresenter;
    private readonly IOptionsMonitor<LoginFeatureConfig> _loginFeatureConfig;

    public LoginAlertsHandler(
        INotificationManager notificationManager,
        IAuthenticationErrorsRepository authenticationErrorsRepository,
        ILoginNetworkStateHandler loginNetworkStateHandler,
        IEventFacade eventFacade,
        IBrowser browser,
        ICommandFactory commandFactory,
        IRemoteConfigSettingsManager settingsManager,
        ILoginTroubleshootingModalPresenter loginTroubleshootingModalPresenter,
        IOptionsMonitor<LoginFeatureConfig> loginFeatureConfig)
    {
        _notificationManager = notificationManager;
        _authenticationErrorsRepository = authenticationErrorsRepository;
        _loginNetworkStateHandler = loginNetworkStateHandler;
        _eventFacade = eventFacade;
        _browser = browser;
        _commandFactory = commandFactory;
        _settingsManager = settingsManager;
        _loginTroubleshootingModalPresenter = loginTroubleshootingModalPresenter;
        _loginFeatureConfig = loginFeatureConfig;
    }

    public async Task SubscribeToErrors()
    {
        // Only one error is taken here, since HandleErrors dequeues once; any further queued
        // errors stay until later events each take one more.
        await HandleErrors();
        _eventFacade.Subscribe<AuthenticationErrorOccurred>(HandleErrors);
    }

    public Task UnsubscribeToErrors()
    {
        _eventFacade.Unsubscribe<AuthenticationErrorOccurred>(HandleErrors);
        // Clearing drops errors raised while nothing listens, so they are not shown on the next
        // subscribe.
        _authenticationErrorsRepository.Clear();

        return Task.CompletedTask;
    }

    public Task ShowPendingErrors()
    {
        // This only asks the notification manager to show its next notification; it does not read
        // the error repository.
        return _notificationManager.ShowNext();
    }

    /// <summary>
    /// This is the event-callback overload; it ignores the event and its token, because the event
    /// carries no data and the error comes from the repository.
    /// </summary>
    private async Task HandleErrors(AuthenticationErrorOccurred raised, CancellationToken token)
    {
        await HandleErrors();
    }

    private async Task HandleErrors()
    {
        var error = _authenticationErrorsRepository.DequeueOldestError();

        // While the network poller is running, the error has already been dequeued and is dropped
        // rather than put back.
        if (error == null || _loginNetworkStateHandler.IsPollingForNetwork)
        {
            return;
        }

        // Any ErrorType value not listed falls through with no notification.
        switch (error.ErrorType)
        {
            case AuthenticationErrorType.LoginError:
                await ShowLoginApiError(error.ApiResult);
                break;
            case AuthenticationErrorType.RegisterError:
                await ShowRegisterApiError(error.ApiResult);
                break;
            case AuthenticationErrorType.LoginScreenError:
                await ShowSessionExpiredError();
                break;
            case AuthenticationErrorType.DeepLinkLoginError:
                await ShowGenericError();
                break;
        }
    }

    private async Task ShowGenericError()
    {
        await ShowErrorNotification(
            TranslationKeys.Tray_NetworkResumptionErrorTitle.GetEnumValue(),
            TranslationKeys.Tray_GenericLoginError.GetEnumValue());
    }

    private async Task ShowSessionExpiredError()
    {
        await ShowErrorNotification(
            TranslationKeys.LoginChangedPendingCredendialsTitle.GetEnumValue(),
            TranslationKeys.LoginChangedPendingCredendialsContent.GetEnumValue());
    }

    private async Task ShowLoginApiError(ApiResultType resultType)
    {
        // IsLoginTroubleShootingEnabled is read from CurrentValue on each error, so a changed
        // option takes effect for the next one. When it is on, the API result is ignored and a
        // single troubleshooting message is used.
        if (_loginFeatureConfig.CurrentValue.IsLoginTroubleShootingEnabled)
        {
            await ShowNewLoginApiError();
            return;
        }

        await ShowOldLoginApiError(resultType);
    }

    private async Task ShowOldLoginApiError(ApiResultType resultType)
    {
        switch (resultType)
        {
            case ApiResultType.IncorrectCredentials:
                await ShowErrorNotification(
                    TranslationKeys.Tray_NetworkResumptionErrorTitle.GetEnumValue(),
                    TranslationKeys.Tray_IncorrectCredentialsError.GetEnumValue());
                break;
            case ApiResultType.UserCannotLoginToMelranex:
                await ShowErrorNotification(
                    TranslationKeys.VpnNotAccessibleHeaderText.GetEnumValue(),
                    TranslationKeys.VpnNotAccessibleSubText.GetEnumValue());
                break;
            // Any other result gets the system-error heading plus a Learn more link to the log-in
            // issues page, fetched from remote settings.
            default:
                var head = TranslationKeys.NotificationCenter_SystemErrorHeader.GetEnumValue();
                var subhead = TranslationKeys.NotificationCenter_LogInErrorSubHeader.GetEnumValue();
                var terms = TranslationKeys.Tray_SnackbarLearnMore.GetEnumValue();
                var url = await _settingsManager.GetSupportCenterLogInIssuesUrl();
                await ShowErrorNotification(head, subhead, terms, url);
                break;
        }
    }

    private async Task ShowNewLoginApiError()
    {
        // No notification is shown while the troubleshooting modal is open, yet the error has
        // still been consumed from the queue.
        if (_loginTroubleshootingModalPresenter.IsModalOpen())
        {
            return;
        }

        var head = TranslationKeys.NotificationCenter_SystemErrorHeader.GetEnumValue();
        var subhead = TranslationKeys.LoginTroubleshootingNotificationMessage.GetEnumValue();
        var terms = TranslationKeys.Tray_SnackbarLearnMore.GetEnumValue();
        var url = await _settingsManager.GetSupportCenterLogInIssuesUrl();
        await ShowErrorNotification(head, subhead, terms, url);
    }

    private async Task ShowRegisterApiError(ApiResultType resultType)
    {
        // Only IncorrectCredentials gets its own text; every other result uses the sign-up help
        // link from remote settings.
        if (resultType == ApiResultType.IncorrectCredentials)
        {
            await ShowErrorNotification(
                TranslationKeys.NotificationCenter_CreateAccountErrorHeader.GetEnumValue(),
                TranslationKeys.Tray_IncorrectCredentialsError.GetEnumValue());
            return;
        }

        var head = TranslationKeys.NotificationCenter_CreateAccountSystemErrorHeader.GetEnumValue();
        var subhead = TranslationKeys.NotificationCenter_LogInErrorSubHeader.GetEnumValue();
        var terms = TranslationKeys.Tray_SnackbarLearnMore.GetEnumValue();
        var url = await _settingsManager.GetSupportCenterCantSignUpUrl();
        await ShowErrorNotification(head, subhead, terms, url);
    }

    /// <summary>
    /// linkText and linkUrl default to empty strings for notifications without a support link, such
    /// as the credential and session-expired errors.
    /// </summary>
    private async Task ShowErrorNotification(string heading, string subHeading, string linkText = "", string linkUrl = "")
    {
        // Each notification expires after 8 seconds in the area named ErrorNotificationArea, and
        // its OnClose calls ShowNext so the manager moves on to whatever it holds next.
        var message = new ErrorNotificationAreaMessage
        {
            Content = new ErrorNotificationViewModel(_browser, _commandFactory, heading, subHeading, linkText, linkUrl),
            ExpirationTime = TimeSpan.FromSeconds(8),
            AreaName = "ErrorNotificationArea",
            OnClose = async () => { await _notificationManager.ShowNext(); }
        };

        await _notificationManager.Show(message);
    }
}
