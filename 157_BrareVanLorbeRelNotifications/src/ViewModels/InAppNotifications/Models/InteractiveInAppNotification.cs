/*
 * Interactive notification that reports user actions as events through the event facade. A click
 * publishes a clicked event and a popup-close request together, including the time elapsed since
 * this object was built. Close and dismiss publish their own events. A state change writes into
 * the shared NotificationData and then publishes it. ToString builds a spoken name that ends with
 * a relative age such as minutes or months ago.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using static LorbeRel.Resources.TranslationKeys;
using LorbeRel.Shared;
using static BrareVan.UI.Localization.Extensions.TranslationExtensions;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;

public class InteractiveInAppNotification : InAppNotification
{
    /// <summary>
    /// Average year length. A month is a twelfth of it, about 30.437 days.
    /// </summary>
    private const double DaysInAYear = 365.24;
    private const double DaysInAMonth = DaysInAYear / 12;
    /// <summary>
    /// Adds 0.001 before truncating, so a month quotient that falls within 0.001 below a whole
    /// number counts as that number.
    /// </summary>
    private const double EpsilonError = 0.001;
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// Taken at construction in UTC. It is the start of the elapsed time sent with the clicked
    /// event.
    /// </summary>
    private readonly DateTime _shownTime;
    private readonly ILogger<InteractiveInAppNotification> _logger;

    public string ActionText { get; }

    public InteractiveInAppNotification(
        IEventFacade eventFacade,
        InAppNotificationData notificationData,
        ILogger<InteractiveInAppNotification> logger)
        : base(notificationData)
    {
        _eventFacade = eventFacade;
        _logger = logger;
        // Uses the name of the first action, or an empty string when there is no payload, no
        // action list or no action.
        ActionText = notificationData.AppNotification?.Actions?.FirstOrDefault()?.Name ?? string.Empty;
        NotificationData = notificationData;
        IsNotificationShown = State == InAppNotificationState.Shown;

        _shownTime = DateTime.UtcNow;
    }

    public InteractiveInAppNotification(
        IEventFacade eventFacade,
        InAppNotificationData notificationData,
        string notificationTitle,
        string notificationBody,
        ILogger<InteractiveInAppNotification> logger,
        string actionText = "")
        : base(notificationData, notificationTitle, notificationBody, notificationData.AppNotification?.Icon)
    {
        _eventFacade = eventFacade;
        _logger = logger;

        // A non-blank actionText overrides the first action's name. Blank or whitespace text falls
        // back to it.
        ActionText = !actionText.IsNullOrWhiteSpace() ?
            actionText : notificationData.AppNotification?.Actions?.FirstOrDefault()?.Name ?? string.Empty;
        NotificationData = notificationData;
        IsNotificationShown = State == InAppNotificationState.Shown;

        _shownTime = DateTime.UtcNow;
    }

    public virtual async Task ExecuteNotificationAction(InAppInteractiveNotificationClickedSource type)
    {
        // Both events are published at once, and the method completes only when both tasks finish.
        await Task.WhenAll(
            _eventFacade.PublishAsync(
                new InAppInteractiveNotificationClicked(
                    NotificationData,
                    type,
                    DateTime.UtcNow - _shownTime)),
            _eventFacade.PublishAsync(new InAppNotificationPopupCloseRequest()));
    }

    public virtual void ExecuteNotificationCloseAction()
    {
        // Fire-and-forget, so the method returns without waiting for any handler.
        _eventFacade.PublishAndForget(
                new InAppInteractiveNotificationCloseClicked(NotificationData)
            );
    }

    public async Task ChangeNotificationState(InAppNotificationState newState)
    {
        // The state is set on the shared data before publishing, so handlers see the new state.
        NotificationData.State = newState;
        await _eventFacade.PublishAsync(
            new InAppSingleNotificationStateChanged(NotificationData));
    }

    public virtual Task DismissNotification()
    {
        return _eventFacade.PublishAsync(
            new InAppInteractiveNotificationDismissed(NotificationData));
    }

    public override string ToString()
    {
        // If building the name throws, the error is logged and a name without the age part is
        // returned.
        try
        {
            return NotificationAutomation.GetNameCore(Title, Body, CreationTime);
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, ex.Message);
            return $"{NotificationWord.GetEnumValue()} {Title}, {Body}.";
        }
    }

    private static class NotificationAutomation
    {
        public static string GetNameCore(string title, string body, in DateTime creationTime)
        {
            return $"{NotificationWord.GetEnumValue()} {title}, {body}. {ConvertDateToAge(creationTime)}";
        }

        private static string ConvertDateToAge(DateTime date)
        {
            // ToUniversalTime leaves a Utc kind as it is. It treats a Local or Unspecified kind as
            // local time and converts it.
            DateTime dateTimeUtc = date.ToUniversalTime();
            var now = DateTime.UtcNow;
            TimeSpan timeSpan = now - dateTimeUtc;

            if (timeSpan.TotalMinutes < 1)
            {
                return DurationLessThanMinute.GetEnumValue();
            }

            // For example, 90 seconds gives TotalMinutes 1.5, which is not under 1, and TotalHours
            // about 0.025, so it reads "1" minute ago.
            if (timeSpan.TotalHours < 1)
            {
                return DurationMinutesAgo.GetEnumFormattedValue(timeSpan.Minutes);
            }

            if (timeSpan.TotalHours < 24)
            {
                return DurationHoursAgo.GetEnumFormattedValue(timeSpan.Hours);
            }

            // The thresholds from here use the difference in UTC calendar dates. The days and
            // weeks values use whole elapsed days from timeSpan.
            double daysDiff = (now.Date - dateTimeUtc.Date).Days;
            if (daysDiff < 14)
            {
                return DurationDaysAgo.GetEnumFormattedValue(timeSpan.Days);
            }

            if (daysDiff < 31)
            {
                // For example, 20 days gives 20 / 7 = 2 weeks.
                return DurationWeeksAgo.GetEnumFormattedValue(timeSpan.Days / 7);
            }

            if (daysDiff < DaysInAYear)
            {
                // For example, 100 days gives 100 / 30.437 + 0.001 ≈ 3.286, which truncates to 3
                // months.
                var monthsAgo = (int)((daysDiff / DaysInAMonth) + EpsilonError);
                return DurationMonthsAgo.GetEnumFormattedValue(monthsAgo);
            }

            // For example, 800 days gives 800 / 365.24 ≈ 2.19, which truncates to 2 years.
            return DurationYearsAgo.GetEnumFormattedValue((int)(daysDiff / DaysInAYear));
        }
    }
}
