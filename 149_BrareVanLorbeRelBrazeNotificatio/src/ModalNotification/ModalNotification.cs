using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.BrazeNotifications.Contracts.ModalNotification;

/// <summary>
/// Represents a modal notification.
/// </summary>
/// <param name="HasCloseButton">Indicates whether the modal has the close button.</param>
/// <param name="Items">The elements shown in the modal.</param>
/// <param name="OnImpression">
/// A function that will be invoked when the notification is viewed by the user. This function should signal Braze's
/// backend that the notification was seen by the user.
/// </param>
/// <param name="OnLinkClick">
/// A function that will be invoked when the notification is clicked by the user. Is is responsible for handling
/// external links and sending analytics to Braze's backend.
/// </param>
/// <param name="OnClose">
/// A function that will be invoked when the notification is dismissed. This function should clean up internal
/// resources and send all required data to Braze, preferably by ensuring it got sent.
/// </param>
public sealed record ModalNotification(bool HasCloseButton, Elements.BaseElement[] Items, Func<Task> OnImpression,
    Func<string, Elements.ModalButtonActions, CancellationToken, Task> OnLinkClick, Func<Task> OnClose);
