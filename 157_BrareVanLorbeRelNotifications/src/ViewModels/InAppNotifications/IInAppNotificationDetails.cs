/*
 * Describes one in-app notification's data plus up to two optional actions, primary and secondary.
 * Each action has an existence flag, a nullable action value and an async method that raises its
 * event.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.InAppNotifications;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications;

public interface IInAppNotificationDetails
{
    InAppNotificationData NotificationData { get; }

    bool PrimaryActionExists { get; }

    bool SecondaryActionExists { get; }

    InAppNotificationAction? PrimaryAction { get; }

    InAppNotificationAction? SecondaryAction { get; }

    Task RaisePrimaryActionEvent();

    Task RaiseSecondaryActionEvent();
}
