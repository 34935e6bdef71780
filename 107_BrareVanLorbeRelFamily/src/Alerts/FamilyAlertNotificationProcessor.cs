/*
 * Turns a notification-center payload that parses as a family alert into an in-app notification
 * and an action-center toast, but only when this account's family membership has the Manager role.
 * The text comes from localized templates when the alert can be translated, otherwise from the
 * title and body the alert carried; with neither, the alert is dropped and logged. Both
 * notifications carry the alert's MessageId and, when present, the same tracked link from
 * FamilyAlertLink. Failures while showing are wrapped, logged as an error report and not rethrown
 * from Process.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Family.Availability;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using BrareVan.UI.Localization;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Family.Alerts;

internal sealed class FamilyAlertNotificationProcessor(
    IFamilyAvailability availability,
    IActionCenterNotificationManager notificationManager,
    IInAppNotificationService inAppNotificationService,
    TimeProvider timeProvider,
    ILogger<FamilyAlertNotificationProcessor> logger) : INotificationProcessor
{
    /// <summary>
    /// Key under which the alert's message id travels in the toast's action arguments.
    /// </summary>
    private const string MessageIdArgument = "MessageId";
    /// <summary>
    /// How long an in-app family alert stays before it expires, counted from its creation time.
    /// </summary>
    private static readonly TimeSpan _inAppNotificationLifetime = TimeSpan.FromDays(3);

    public bool IsExclusive => true;

    public bool CanProcess(NotificationCenterPayload payload)
    {
        // Only checks that the payload parses; Show parses it again and returns quietly if that
        // fails.
        return FamilyAlert.TryRead(payload, out _);
    }

    public async Task Process(NotificationCenterPayload payload)
    {
        try
        {
            await Show(payload).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            // Wrapping in FamilyAlertException gives the report its own type, and the original
            // exception is kept inside it.
            logger.LogErrorReport(new FamilyAlertException(exception).StampStackTrace(),
                                  "Failed to show a family alert");
        }
    }

    private async Task Show(NotificationCenterPayload payload)
    {
        if (!FamilyAlert.TryRead(payload, out var alert))
        {
            return;
        }

        // A null membership also fails this pattern, so alerts are dropped until the membership is
        // known and has the Manager role.
        if (availability.Membership is not { Role: Models.FamilyRole.Manager })
        {
            logger.LogInformation("Family alert {Type} dropped, this account is not the family owner",
                                  alert.Type);
            return;
        }

        // Translate returns null when the alert type has no text keys or the alert has no
        // occurrence time.
        var text = FamilyAlertText.Translate(alert, timeProvider.LocalTimeZone, AppCulture());
        if (text is null)
        {
            logger.LogWarning("Family alert {Type} has no valid time, showing the text it came with",
                              alert.Type);
            text = FamilyAlertText.FromMessage(alert);
        }

        // Reached when FromMessage also found an empty or missing default title or body.
        if (text is null)
        {
            logger.LogWarning("Family alert {Type} dropped, it came without a text", alert.Type);
            return;
        }

        var link = FamilyAlertLink.Create(alert);

        // The in-app entry is added before the toast is awaited, so if the toast fails, the in-app
        // notification still exists and the failure is only logged.
        inAppNotificationService.AddNotification(CreateInAppNotification(alert, text, link));
        await notificationManager.ShowNotificationAsync(CreateToast(alert.MessageId, text, link),
                                                        3).ConfigureAwait(false);
        logger.LogInformation("Showed the family alert {Type}", alert.Type);
    }

    private static System.Globalization.CultureInfo AppCulture()
    {
        // Falls back to the thread's UI culture when the app has no culture set.
        return AppCultureProvider.Culture ?? System.Globalization.CultureInfo.CurrentUICulture;
    }

    private InAppNotificationData CreateInAppNotification(FamilyAlert alert, FamilyAlertText text, FamilyAlertLink? link)
    {
        // One timestamp drives both Created and Expiry, so an alert created at 10:00 UTC expires
        // at 10:00 UTC three days later.
        var now = timeProvider.GetUtcNow().UtcDateTime;

        return new InAppNotificationData
        {
            Id = Guid.NewGuid(),
            MessageId = alert.MessageId,
            Created = now,
            State = InAppNotificationState.Delivered,
            Type = InAppNotificationType.Notification,
            InAppNotificationType = alert.Type,
            Origin = NotificationOrigin.Foreground,
            Trusted = true,
            AppNotification = new AppNotification
            {
                Title = text.Title,
                Body = text.Body,
                Actions = link is null
                              ? null
                              : new() { InAppNotificationAction.CreateWebUrlApplicationAction(link.Text, link.Url) },
                IsImageSvg = true,
                Expiry = now.Add(_inAppNotificationLifetime),
                Dismissible = true
            }
        };
    }

    private static Notification CreateToast(string messageId, FamilyAlertText text, FamilyAlertLink? link)
    {
        // The message id is always present; the trusted-URL entry is added only when there is a
        // link.
        var arguments = new Dictionary<string, string>
        {
            [MessageIdArgument] = messageId
        };
        if (link is not null)
        {
            arguments[Consts.DeeplinkActionOpenTrustedUrl] = link.Url;
        }

        // The same compressed arguments serve the toast's default click and its button, so both
        // carry the message id and link.
        var defaultActionArguments = ObjectCompressor.CompressObject(
            new NotificationActionArgs(Consts.LorbeRelNotificationCenter, arguments, notificationAnalyticsData: null));

        return new Notification
        {
            Title = text.Title,
            Content = text.Body,
            DefaultActionArguments = defaultActionArguments,
            Actions = link is null
                          ? []
                          : [NotificationAction.Create(link.Text, defaultActionArguments, showButton: true)],
            MessageId = messageId,
            Group = Consts.LorbeRelNotificationCenter,
            KeepOnScreen = true
        };
    }
}
