/*
 * Base for in-app notification view models. Each property keeps a backing field and raises
 * PropertyChanged through Caliburn.Micro's base only when the new value differs, so assigning an
 * identical value sends no event. The constructor sets only the notification data, and derived
 * classes assign the identifiers, state, shown flag and creation time.
 */
using System;
using System.ComponentModel;
using Caliburn.Micro;
using LorbeRel.Core.Models.InAppNotifications;
using BrareVan.LorbeRel.Notifications.Contracts;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;

public class NotificationBase : PropertyChangedBase
{
    private Guid id;
    private Guid transferId;
    private InAppNotificationData notificationData;
    private InAppNotificationState state;
    private bool isNotificationShown;
    private DateTime creationTime;

    public NotificationBase(InAppNotificationData notificationData)
    {
        NotificationData = notificationData;
    }

    public Guid Id
    {
        get => id;
        set
        {
            if (id == value)
            {
                return;
            }

            id = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Id)));
        }
    }

    public Guid TransferId
    {
        get => transferId;
        set
        {
            if (transferId == value)
            {
                return;
            }

            transferId = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(TransferId)));
        }
    }

    public InAppNotificationData NotificationData
    {
        get => notificationData;
        set
        {
            // The static object.Equals treats two nulls as equal and otherwise calls the first
            // value's Equals, so a null current or new value throws no null reference exception
            // here.
            if (Equals(notificationData, value))
            {
                return;
            }

            notificationData = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(NotificationData)));
        }
    }

    public InAppNotificationState State
    {
        get => state;
        set
        {
            if (state == value)
            {
                return;
            }

            state = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(State)));
        }
    }

    public bool IsNotificationShown
    {
        get => isNotificationShown;
        set
        {
            if (isNotificationShown == value)
            {
                return;
            }

            isNotificationShown = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsNotificationShown)));
        }
    }

    public DateTime CreationTime
    {
        get => creationTime;
        set
        {
            // DateTime equality compares ticks only, so two times with the same ticks but a
            // different Kind count as equal and raise no event.
            if (DateTime.Equals(creationTime, value))
            {
                return;
            }

            creationTime = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CreationTime)));
        }
    }
}
