/*
 * Base in-app notification that copies body, icon, id, state and title from contract notification
 * data when it is built. One constructor reads title, body and icon from the data's
 * AppNotification payload. The other takes them as arguments. Only Title raises a property change.
 */
namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;

using Common.Extensions;
using global::LorbeRel.Core.Models.InAppNotifications;
using global::LorbeRel.Resources;
using System.ComponentModel;
using ContractsInAppNotificationData = Contracts.InAppNotificationData;
using System;

public class InAppNotification : NotificationBase
{
    private string _title;

    protected InAppNotification(ContractsInAppNotificationData notificationData)
        : base(notificationData)
    {
        Body = notificationData.AppNotification.Body;
        ImagePath = notificationData.AppNotification.Icon;
        CreationTime = NotificationData.Created;
        Id = notificationData.Id;
        State = notificationData.State;
        // This is a snapshot of the state at construction. Later state changes do not update it
        // here.
        IsNotificationShown = State == InAppNotificationState.Shown;
        Title = notificationData.AppNotification.Title;
    }

    protected InAppNotification(ContractsInAppNotificationData notificationData, string title, string body, string icon)
        : base(notificationData)
    {
        Body = body;
        ImagePath = icon;
        CreationTime = NotificationData.Created;
        Id = notificationData.Id;
        State = notificationData.State;
        IsNotificationShown = State == InAppNotificationState.Shown;
        Title = title;
    }

    public string ImagePath { get; }

    public string Body { get; }

    public string Title
    {
        get => _title;
        private set
        {
            // The ordinal comparison skips the event when the value is unchanged. A null title
            // over the initial null _title raises nothing.
            if (string.Equals(_title, value, StringComparison.Ordinal))
            {
                return;
            }

            _title = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Title)));
        }
    }
}
