/*
 * Turns login and sign-up notifications into analytics calls. Each attempt event is stored in
 * IAuthAttemptRepository and reported with its age at handling time. Later success or failure
 * events are matched against the last stored attempt, so the report carries the time between
 * attempt and outcome. A DeepLinkLoginActionReturned notification sets _loginAction, which decides
 * whether a success or a user-data failure counts as login or sign-up and whether the flow was
 * altered. Failure paths then close out any attempts still stored as user interrupts, and every
 * handler runs synchronously and returns a completed task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Interfaces;

using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Messages.Login;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Shared;
using LoginAndRegisterExceptionCode = BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes.LoginAndRegisterExceptionCode;
using EventTrigger = BrareVan.FendaTo.BridaLia.Enums.EventTrigger;

namespace BrareVan.LorbeRel.Security.Authentication.Analytics;

/// <summary>
/// One IEventHandler per notification type. The attempt repository and _loginAction link otherwise
/// separate calls, so related events only correlate when they reach the same instance and
/// repository.
/// </summary>
public class AuthAnalyticsHandler : IEventHandler<SignUpAttempted>,
    IEventHandler<LoginAttempted>,
    IEventHandler<DeepLinkLoginActionReturned>,
    IEventHandler<AuthSuccess>,
    IEventHandler<SignUpFlowInitialUrlIssue>,
    IEventHandler<SignUpFlowBrowserIssue>,
    IEventHandler<LoginFlowInitialUrlIssue>,
    IEventHandler<LoginFlowBrowserIssue>,
    IEventHandler<ExchangeTokenSetError>,
    IEventHandler<ExchangeTokenNullOrEmpty>,
    IEventHandler<ExchangeTokenResolutionFailure>,
    IEventHandler<AccountAuthenticationFailure>,
    IEventHandler<DeepLinkUrlExpiredIssue>,
    IEventHandler<DeepLinkStatusEmptyOrNull>,
    IEventHandler<FailedToGetCurrentUserData>
{
    private readonly IBridaLiaAnalytics _melranexAnalytics;
    private readonly ILogger<AuthAnalyticsHandler> _logger;
    private readonly IAuthAttemptRepository _authAttemptRepository;
    private readonly IDeveloperAnalytics _developerAnalytics;
    /// <summary>
    /// Action reported by the deep link for the current flow. It starts as None, is overwritten by
    /// each DeepLinkLoginActionReturned, and is reset to None after any success and in some
    /// FailedToGetCurrentUserData branches. Success matching reads it, as does the no-attempt check
    /// on the login failure path.
    /// </summary>
    private LoginAction _loginAction = LoginAction.None;

    public AuthAnalyticsHandler(
        IBridaLiaAnalytics melranexAnalytics,
        ILogger<AuthAnalyticsHandler> logger,
        IAuthAttemptRepository authAttemptRepository,
        IDeveloperAnalytics developerAnalytics)
    {
        _melranexAnalytics = melranexAnalytics;
        _logger = logger;
        _authAttemptRepository = authAttemptRepository;
        _developerAnalytics = developerAnalytics;
    }

    /// <summary>
    /// A new login attempt first closes any login attempt the repository still returns, reporting
    /// it as a user interrupt timed from that older attempt to this one, and only then stores the
    /// new attempt. The attempt itself is reported with its age, meaning now minus its timestamp.
    /// </summary>
    public Task Handle(LoginAttempted notification, CancellationToken token)
    {
        HandleLoginAttemptCloseLoginMode(notification);

        _authAttemptRepository.SetLoginAttempt(notification);
        _melranexAnalytics.LoginAttempt(CalculateDuration(notification.Timestamp), EventTrigger.External);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Mirrors the login handler but only closes a pending sign-up attempt; a stored login attempt
    /// is left untouched here.
    /// </summary>
    public Task Handle(SignUpAttempted notification, CancellationToken token)
    {
        HandleSignUpAttemptCloseSignUpMode(notification);

        _authAttemptRepository.SetSignUpAttempt(notification);
        _melranexAnalytics.RegisterAttempt(CalculateDuration(notification.Timestamp), EventTrigger.External);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Only records the action. Nothing is sent until a later success or failure reads it.
    /// </summary>
    public Task Handle(DeepLinkLoginActionReturned notification, CancellationToken cancellationToken)
    {
        _loginAction = notification.LoginAction;
        return Task.CompletedTask;
    }

    public Task Handle(AuthSuccess notification, CancellationToken token)
    {
        return SendSuccessAnalytics(notification);
    }

    /// <summary>
    /// Each issue uses the same exception code in the sign-up and login flows; only the reporting
    /// path (register or login) differs.
    /// </summary>
    public Task Handle(SignUpFlowInitialUrlIssue notification, CancellationToken cancellationToken)
    {
        return SendRegisterFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000022, "url retrieval failure resolution.");
    }

    public Task Handle(SignUpFlowBrowserIssue notification, CancellationToken cancellationToken)
    {
        return SendRegisterFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E1000092, "opening browser failure");
    }

    public Task Handle(LoginFlowInitialUrlIssue notification, CancellationToken cancellationToken)
    {
        return SendLoginFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000022, "url retrieval failure resolution.");
    }

    public Task Handle(LoginFlowBrowserIssue notification, CancellationToken cancellationToken)
    {
        return SendLoginFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E1000092, "opening browser failure");
    }

    /// <summary>
    /// Routing uses the action carried on the notification, not _loginAction. None logs a warning
    /// and sends a developer event, then still takes the login path, because only SignUp selects
    /// the register path.
    /// </summary>
    public Task Handle(ExchangeTokenSetError notification, CancellationToken cancellationToken)
    {
        if (notification.LoginAction == LoginAction.None)
        {
            _logger.LogWarning("Exchange token set error without any login or sign up action set.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("unknown_exchange_token_failed_to_set");
        }

        return notification.LoginAction == LoginAction.SignUp
            ? SendRegisterFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000029, "same exchange token being set resolution")
            : SendLoginFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000029, "same exchange token being set resolution");
    }

    /// <summary>
    /// Same pattern as the exchange-token set error, with its own developer event name and
    /// exception code; the four handlers that follow repeat it.
    /// </summary>
    public Task Handle(ExchangeTokenNullOrEmpty notification, CancellationToken cancellationToken)
    {
        if (notification.LoginAction == LoginAction.None)
        {
            _logger.LogWarning("Exchange token missing without any login or sign up action set.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("unknown_deeplink_with_empty_token");
        }

        return notification.LoginAction == LoginAction.SignUp
            ? SendRegisterFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000037, "exchange token missing resolution")
            : SendLoginFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000037, "exchange token missing resolution");
    }

    public Task Handle(ExchangeTokenResolutionFailure notification, CancellationToken token)
    {
        if (notification.LoginAction == LoginAction.None)
        {
            _logger.LogWarning("Exchange token resolution failure without any login or sign up action set.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("unknown_exchange_token_failed_resolution");
        }

        return notification.LoginAction == LoginAction.SignUp
            ? SendRegisterFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000028, "exchange token resolution")
            : SendLoginFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000028, "exchange token resolution");
    }

    public Task Handle(AccountAuthenticationFailure notification, CancellationToken cancellationToken)
    {
        if (notification.LoginAction == LoginAction.None)
        {
            _logger.LogWarning("Authentication from Melranex Account failure without any login or sign up action set.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("unknown_authentication_failed");
        }

        return notification.LoginAction == LoginAction.SignUp
            ? SendRegisterFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000024, "return from web with authentication failure")
            : SendLoginFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000024, "return from web with authentication failure");
    }

    public Task Handle(DeepLinkUrlExpiredIssue notification, CancellationToken cancellationToken)
    {
        if (notification.LoginAction == LoginAction.None)
        {
            _logger.LogWarning("Url expiration failure without any login or sign up action set.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("unknown_url_expired");
        }

        return notification.LoginAction == LoginAction.SignUp
            ? SendRegisterFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000025, "url expired resolution.")
            : SendLoginFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000025, "url expired resolution.");
    }

    public Task Handle(DeepLinkStatusEmptyOrNull notification, CancellationToken cancellationToken)
    {
        if (notification.LoginAction == LoginAction.None)
        {
            _logger.LogWarning("Invalid deep link from melranex account failure without any login or sign up action set.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("unknown_invalid_deeplink_from_na");
        }

        return notification.LoginAction == LoginAction.SignUp
            ? SendRegisterFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000036, "invalid deeplink resolution.")
            : SendLoginFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000036, "invalid deeplink resolution.");
    }

    /// <summary>
    /// Unlike the deep-link failures, this routes by the stored _loginAction. None is reported on
    /// the login path after a warning. Login and SignUp go to their own paths and leave the field
    /// as it is. Any other enum value sends nothing and resets the field to None.
    /// </summary>
    public Task Handle(FailedToGetCurrentUserData notification, CancellationToken cancellationToken)
    {
        switch (_loginAction)
        {
            case LoginAction.None:
                _loginAction = LoginAction.None;
                _logger.LogWarning("Failed to get current user data without any login or sign up action set.");
                return SendLoginFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000038, "user data retrieval failure resolution.");

            case LoginAction.Login:
                return SendLoginFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000038, "user data retrieval failure resolution.");

            case LoginAction.SignUp:
                return SendRegisterFailureAnalytics(notification, LoginAndRegisterExceptionCode.E_VPN_E2000038, "user data retrieval failure resolution.");

            default:
                _loginAction = LoginAction.None;
                return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Matches the repository's last attempt against _loginAction. Example: the user started a
    /// login, so LoginAttempted is stored, but the deep link returned SignUp. A sign-up success is
    /// then reported, timed from the login attempt, with the flow-altered flag true. A null result,
    /// or a type none of the cases match, sends nothing.
    /// </summary>
    private Task SendSuccessAnalytics(AuthSuccess notification)
    {
        switch (_authAttemptRepository.TakeLastAttempt())
        {
            case LoginAttempted loginAttempt when _loginAction == LoginAction.SignUp:
                SendSignUpSuccessAnalytics(CalculateDuration(notification.Timestamp, loginAttempt.Timestamp), EventTrigger.External, true);
                // After reporting, any attempts the repository still returns are closed as user
                // interrupts, timed against the success event.
                HandleCloseAllAttemptsSignUpMode(notification);
                break;

            case LoginAttempted loginAttempt when _loginAction is LoginAction.None or LoginAction.Login:
                SendLoginSuccessAnalytics(CalculateDuration(notification.Timestamp, loginAttempt.Timestamp), EventTrigger.External);
                HandleCloseAllAttemptsLoginMode(notification);
                break;

            case SignUpAttempted signupAttempt when _loginAction is LoginAction.None or LoginAction.SignUp:
                SendSignUpSuccessAnalytics(CalculateDuration(notification.Timestamp, signupAttempt.Timestamp), EventTrigger.External);
                HandleCloseAllAttemptsSignUpMode(notification);
                break;

            case SignUpAttempted signupAttempt when _loginAction == LoginAction.Login:
                SendLoginSuccessAnalytics(CalculateDuration(notification.Timestamp, signupAttempt.Timestamp), EventTrigger.External, true);
                HandleCloseAllAttemptsLoginMode(notification);
                break;
        }

        // Reset on every path, including when no case matched, so the next flow starts from None.
        _loginAction = LoginAction.None;

        return Task.CompletedTask;
    }

    private Task SendLoginFailureAnalytics<T>(T notification, LoginAndRegisterExceptionCode exceptionCode, string warningMessage)
        where T : TimestampedAuthEvent
    {
        // The as cast yields null both when there is no attempt and when the repository returns
        // something that is not a TimestampedAuthEvent.
        var lastAttempt = _authAttemptRepository.TakeLastAttempt() as TimestampedAuthEvent;

        if (lastAttempt is null)
        {
            // With no attempt, a login failure is reported only when a deep-link action was set.
            // It goes out with a duration of int.MaxValue, trigger App and the flow-altered flag
            // false; with None, nothing is sent at all.
            if (_loginAction != LoginAction.None)
            {
                _logger.LogWarning("There was no attempt for the {0}", warningMessage);
                _melranexAnalytics.LoginRunTimeException(int.MaxValue, EventTrigger.App, exceptionCode, false);
            }

            return Task.CompletedTask;
        }

        // The flow counts as altered when a login failure follows a sign-up attempt. Example:
        // SignUpAttempted is stored, then LoginFlowBrowserIssue arrives, so a login exception is
        // sent with the flag true.
        SendLoginFailureAnalytics(CalculateDuration(notification.Timestamp, lastAttempt.Timestamp), EventTrigger.App, exceptionCode, lastAttempt is SignUpAttempted);
        HandleCloseAllAttemptsLoginMode(notification);

        return Task.CompletedTask;
    }

    private Task SendRegisterFailureAnalytics<T>(T notification, LoginAndRegisterExceptionCode exceptionCode, string warningMessage)
        where T : TimestampedAuthEvent
    {
        // Unlike the login path, a missing attempt is reported here whatever _loginAction holds.
        // It is sent with a duration of int.MaxValue and the flag false.
        if (_authAttemptRepository.TakeLastAttempt() is not TimestampedAuthEvent firstAttempt)
        {
            _logger.LogWarning("There was no attempt for the {0}", warningMessage);
            _melranexAnalytics.RegisterRunTimeException(int.MaxValue, EventTrigger.App, exceptionCode, false);
            return Task.CompletedTask;
        }

        // The flow counts as altered when the attempt being failed was a login attempt, for
        // example a login that the deep link turned into a sign-up failure.
        SendSignUpFailureAnalytics(CalculateDuration(notification.Timestamp, firstAttempt.Timestamp), EventTrigger.App, exceptionCode, firstAttempt is LoginAttempted);
        HandleCloseAllAttemptsSignUpMode(notification);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Closes both attempt kinds, the login attempt first and then the sign-up attempt. Each kind
    /// reports a user interrupt only if the repository returns an attempt of that kind.
    /// </summary>
    private void HandleCloseAllAttemptsLoginMode(TimestampedAuthEvent notification)
    {
        HandleLoginAttemptCloseLoginMode(notification);
        HandleSignUpAttemptCloseLoginMode(notification);
    }

    /// <summary>
    /// Also closes the login attempt before the sign-up attempt; it is used after sign-up outcomes,
    /// while the login-mode variant follows login outcomes.
    /// </summary>
    private void HandleCloseAllAttemptsSignUpMode(TimestampedAuthEvent notification)
    {
        HandleLoginAttemptCloseSignUpMode(notification);
        HandleSignUpAttemptCloseSignUpMode(notification);
    }

    /// <summary>
    /// A sign-up attempt still pending when a login outcome arrives is reported as a register user
    /// interrupt. The duration runs from that attempt to the closing event, with trigger External.
    /// </summary>
    private void HandleSignUpAttemptCloseLoginMode(TimestampedAuthEvent notification)
    {
        var signupAttempt = _authAttemptRepository.TakeSignUpAttempt();

        if (signupAttempt is not null)
        {
            SendUserRegisterInterruptAnalytics(CalculateDuration(notification.Timestamp, signupAttempt.Timestamp), EventTrigger.External, LoginAndRegisterExceptionCode.E_VPN_E1000096);
        }
    }

    /// <summary>
    /// A superseded or leftover login attempt is reported as a login user interrupt, timed from the
    /// attempt to the event that closes it.
    /// </summary>
    private void HandleLoginAttemptCloseLoginMode(TimestampedAuthEvent notification)
    {
        var loginAttempt = _authAttemptRepository.TakeLoginAttempt();

        if (loginAttempt is not null)
        {
            SendUserLoginInterruptAnalytics(CalculateDuration(notification.Timestamp, loginAttempt.Timestamp), EventTrigger.External, LoginAndRegisterExceptionCode.E_VPN_E1000096);
        }
    }

    /// <summary>
    /// Used both when a new sign-up attempt arrives and when a sign-up outcome closes the flow. A
    /// null result means there is nothing to report.
    /// </summary>
    private void HandleSignUpAttemptCloseSignUpMode(TimestampedAuthEvent notification)
    {
        var signupAttempt = _authAttemptRepository.TakeSignUpAttempt();

        if (signupAttempt is not null)
        {
            SendUserRegisterInterruptAnalytics(CalculateDuration(notification.Timestamp, signupAttempt.Timestamp), EventTrigger.External, LoginAndRegisterExceptionCode.E_VPN_E1000096);
        }
    }

    /// <summary>
    /// Closes a login attempt that was left open while the flow ended in sign-up mode, reporting it
    /// as a login user interrupt.
    /// </summary>
    private void HandleLoginAttemptCloseSignUpMode(TimestampedAuthEvent notification)
    {
        var loginAttempt = _authAttemptRepository.TakeLoginAttempt();

        if (loginAttempt is not null)
        {
            SendUserLoginInterruptAnalytics(CalculateDuration(notification.Timestamp, loginAttempt.Timestamp), EventTrigger.External, LoginAndRegisterExceptionCode.E_VPN_E1000096);
        }
    }

    /// <summary>
    /// Thin wrappers over the analytics interface. The flow-altered flag defaults to false, so only
    /// the cross-flow success and failure cases set it.
    /// </summary>
    private void SendLoginSuccessAnalytics(
        int duration,
        EventTrigger trigger,
        bool loginFlowAltered = false) =>
        _melranexAnalytics.LoginSuccess(duration, trigger, loginFlowAltered: loginFlowAltered);

    private void SendSignUpSuccessAnalytics(
        int duration,
        EventTrigger trigger,
        bool loginFlowAltered = false) =>
        _melranexAnalytics.RegisterSuccess(duration, trigger, loginFlowAltered: loginFlowAltered);

    private void SendLoginFailureAnalytics(
        int duration,
        EventTrigger trigger,
        LoginAndRegisterExceptionCode errorCode,
        bool loginFlowAltered = false) =>
        _melranexAnalytics.LoginRunTimeException(duration, trigger, errorCode, loginFlowAltered);

    /// <summary>
    /// Interrupt reports take no flow-altered flag; every caller in this class passes the same
    /// exception code and trigger External.
    /// </summary>
    private void SendUserLoginInterruptAnalytics(
        int duration,
        EventTrigger trigger,
        LoginAndRegisterExceptionCode exceptionCode) =>
        _melranexAnalytics.LoginUserInterrupt(duration, trigger, exceptionCode);

    private void SendUserRegisterInterruptAnalytics(
        int duration,
        EventTrigger trigger,
        LoginAndRegisterExceptionCode exceptionCode) =>
        _melranexAnalytics.RegisterUserInterrupt(duration, trigger, exceptionCode);

    private void SendSignUpFailureAnalytics(
        int duration,
        EventTrigger trigger,
        LoginAndRegisterExceptionCode errorCode,
        bool registerFlowAltered = false) =>
        _melranexAnalytics.RegisterRunTimeException(duration, trigger, errorCode, registerFlowAltered);

    /// <summary>
    /// Age of an event at handling time: UtcNow minus its timestamp, converted with
    /// TotalMilisecondsRounded. A timestamp in the future gives a negative span, which is not
    /// clamped here.
    /// </summary>
    private static int CalculateDuration(in DateTimeOffset timestamp) =>
        (DateTimeOffset.UtcNow - timestamp).TotalMilisecondsRounded();

    /// <summary>
    /// Elapsed time between an attempt and the event that resolves it. An attempt timestamp equal
    /// to DateTimeOffset.MinValue is treated as no attempt and yields 0 after a warning. Example:
    /// an attempt at t and a resolution at t + 1.5 s hand a 1.5 s span to TotalMilisecondsRounded.
    /// </summary>
    private int CalculateDuration(
        in DateTimeOffset resolutionEventTimeStamp,
        in DateTimeOffset attemptEvenTimeStamp)
    {
        if (attemptEvenTimeStamp == DateTimeOffset.MinValue)
        {
            _logger.LogWarning("No attempt was issued before the resolution.");
            return 0;
        }

        // Equal timestamps pass this check and give a zero span.
        if (resolutionEventTimeStamp >= attemptEvenTimeStamp)
        {
            return (resolutionEventTimeStamp - attemptEvenTimeStamp)
                .TotalMilisecondsRounded();
        }

        // A resolution stamped earlier than its attempt is logged and reported as 0 instead of as
        // a negative duration.
        _logger.LogWarning("Resolution came sooner than attempt issued.");
        return 0;
    }
}
