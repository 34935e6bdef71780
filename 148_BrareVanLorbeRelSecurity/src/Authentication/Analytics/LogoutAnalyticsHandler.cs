/*
 * Turns logout notifications into analytics calls. MFAFinished and LogoutAttempt notifications are
 * appended to an event history, and a LogoutAttempt also reports an attempt at once, with a user
 * or service trigger chosen by its origin. A LogoutSuccess is dispatched by its origin to one
 * handler, which looks up earlier events in the history to pick the duration and exception code,
 * and then the whole history is cleared. LogoutError reports a runtime exception without touching
 * the history.
 */
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Security.Authentication.Logout;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Shared;
using EventTrigger = BrareVan.FendaTo.BridaLia.Enums.EventTrigger;
using ExceptionCodes = BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

namespace BrareVan.LorbeRel.Security.Authentication.Analytics;

public class LogoutAnalyticsHandler : IEventHandler<LogoutAttempt>,
                                      IEventHandler<LogoutSuccess>,
                                      IEventHandler<MFAFinished>,
                                      IEventHandler<LogoutError>
{
    /// <summary>
    /// Events seen since the last LogoutSuccess; the per-origin handlers read it and each success
    /// empties it.
    /// </summary>
    private readonly List<IBaseEvent> _eventHistory = [];
    /// <summary>
    /// Serializes LogoutSuccess handling, which both reads and clears the history.
    /// </summary>
    private readonly AsyncLock _lock = new();
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly IDateTimeProvider _dataTimeProvider;

    public LogoutAnalyticsHandler(
        IBridaLiaAnalytics bridaLiaAnalytics,
        IDateTimeProvider dataTimeProvider)
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _dataTimeProvider = dataTimeProvider;
    }

    public Task Handle(MFAFinished notification, CancellationToken cancellationToken)
    {
        _eventHistory.Add(notification);
        return Task.CompletedTask;
    }

    public Task Handle(LogoutAttempt notification, CancellationToken cancellationToken)
    {
        _eventHistory.Add(notification);
        _bridaLiaAnalytics.LogoutAttempt(0, notification.LogoutOrigin == LogoutOrigin.User
            ? EventTrigger.User
            : EventTrigger.Service);
        return Task.CompletedTask;
    }

    public async Task Handle(LogoutSuccess notification, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync(cancellationToken))
        {
            switch (notification.LogoutOrigin)
            {
                case LogoutOrigin.TokenValidatorLoginError:
                    HandleTokenValidatorLoginError(notification);
                    break;

                case LogoutOrigin.User:
                    HandleUserLogoutAnalytics(notification);
                    break;

                case LogoutOrigin.NotificationCenter:
                    HandleNotificationCenterLogoutAnalytics(notification);
                    break;

                case LogoutOrigin.Startup:
                    HandleStartupLogoutAnalytics(notification);
                    break;

                default:
                    {
                        // Origins without a handler report a runtime exception, passing
                        // int.MaxValue as the first argument.
                        _bridaLiaAnalytics.LogoutRunTimeException(int.MaxValue, EventTrigger.Service);
                        break;
                    }
            }

            // Clearing after every success, whichever branch ran, means each later lookup only
            // sees events recorded since the previous LogoutSuccess.
            _eventHistory.Clear();
        }
    }

    private void HandleStartupLogoutAnalytics(LogoutSuccess notification)
    {
        // With a recorded attempt, the duration runs from attempt to success: an attempt at
        // 10:00:00.000 and a success at 10:00:01.250 give 1250 ms. Without one, it runs from the
        // success timestamp to now.
        var logoutAttempt = _eventHistory.FirstOrDefaultOfType<LogoutAttempt>();
        if (logoutAttempt is not null)
        {
            _bridaLiaAnalytics.LogoutSuccess(
                (notification.TimeStamp - logoutAttempt.TimeStamp).TotalMilisecondsRounded(),
                EventTrigger.Service,
                ExceptionCodes.LogoutExceptionCode.InvalidTokenResponse
            );
            _eventHistory.Remove(logoutAttempt);
        }
        else
        {
            _bridaLiaAnalytics.LogoutSuccess(
                (_dataTimeProvider.UtcNow - notification.TimeStamp).TotalMilisecondsRounded(),
                EventTrigger.Service,
                ExceptionCodes.LogoutExceptionCode.InvalidTokenResponse
            );
        }
    }

    private void HandleTokenValidatorLoginError(LogoutSuccess notification)
    {
        // A recorded MFAFinished wins and is measured to now with FailedToResolveUserInfo. Failing
        // that, a LogoutAttempt gives the attempt-to-success span with InvalidTokenResponse, and
        // with neither a runtime exception is reported.
        var validationFinished = _eventHistory.FirstOrDefaultOfType<MFAFinished>();
        if (validationFinished is not null)
        {
            _bridaLiaAnalytics.LogoutSuccess(
                (_dataTimeProvider.UtcNow - validationFinished.TimeStamp).TotalMilisecondsRounded(),
                EventTrigger.Service,
                ExceptionCodes.LogoutExceptionCode.FailedToResolveUserInfo
            );
            _eventHistory.Remove(validationFinished);
        }
        else
        {
            var logoutAttempt = _eventHistory.FirstOrDefaultOfType<LogoutAttempt>();
            if (logoutAttempt is not null)
            {
                _bridaLiaAnalytics.LogoutSuccess(
                    (notification.TimeStamp - logoutAttempt.TimeStamp).TotalMilisecondsRounded(),
                    EventTrigger.Service,
                    ExceptionCodes.LogoutExceptionCode.InvalidTokenResponse
                );
            }
            else
            {
                _bridaLiaAnalytics.LogoutRunTimeException(int.MaxValue, EventTrigger.Service);
            }
        }
    }

    private void HandleUserLogoutAnalytics(LogoutSuccess notification)
    {
        // Only checks that some LogoutAttempt was seen; unlike the notification-center case, its
        // origin is not compared.
        var hasSeenAttempt = _eventHistory.FirstOrDefaultOfType<LogoutAttempt>() is not null;
        if (hasSeenAttempt)
        {
            _bridaLiaAnalytics.LogoutSuccess(
                (_dataTimeProvider.UtcNow - notification.TimeStamp).TotalMilisecondsRounded(),
                EventTrigger.User,
                ExceptionCodes.LogoutExceptionCode.NotSet
            );
        }
        else
        {
            _bridaLiaAnalytics.LogoutRunTimeException(int.MaxValue, EventTrigger.User);
        }
    }

    private void HandleNotificationCenterLogoutAnalytics(LogoutSuccess notification)
    {
        // With no attempt the null-conditional yields null, which compares unequal to
        // NotificationCenter, so that case takes the runtime-exception path.
        var hasSeenForceLogoutAttempt = _eventHistory.FirstOrDefaultOfType<LogoutAttempt>()?.LogoutOrigin ==
                                        LogoutOrigin.NotificationCenter;
        if (hasSeenForceLogoutAttempt)
        {
            _bridaLiaAnalytics.LogoutSuccess(
                (_dataTimeProvider.UtcNow - notification.TimeStamp).TotalMilisecondsRounded(),
                EventTrigger.Service,
                ExceptionCodes.LogoutExceptionCode.UserIsDeleted
            );
        }
        else
        {
            _bridaLiaAnalytics.LogoutRunTimeException(int.MaxValue, EventTrigger.Service);
        }
    }

    public Task Handle(LogoutError notification, CancellationToken cancellationToken)
    {
        // Errors bypass the history and lock, reporting straight away with a trigger chosen by
        // origin.
        _bridaLiaAnalytics.LogoutRunTimeException(int.MaxValue, notification.LogoutOrigin == LogoutOrigin.User
            ? EventTrigger.User
            : EventTrigger.Service);
        return Task.CompletedTask;
    }
}
