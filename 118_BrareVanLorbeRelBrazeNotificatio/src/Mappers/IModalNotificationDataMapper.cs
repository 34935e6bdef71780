/*
 * Maps an SDK ModalDialogMessage to the app's ModalNotification model. Map is synchronous but
 * still accepts a cancellation token.
 */
using System.Threading;
using BrareVan.LorbeRel.BrazeNotifications.Contracts.ModalNotification;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.LorbeRel.BrazeNotifications.Mappers;

internal interface IModalNotificationDataMapper
{
    ModalNotification Map(ModalDialogMessage message, CancellationToken ct);
}
