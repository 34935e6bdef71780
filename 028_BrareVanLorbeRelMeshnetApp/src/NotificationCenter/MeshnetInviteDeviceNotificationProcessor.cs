/*
 * Shows Meshnet invitation notifications, including the QA variant, as both a push toast and an
 * in-app notification. While Meshnet is off, every invitation is shown and the pending-invitations
 * block is requested, without checking the token. Otherwise the token taken from the first
 * action's URL must match an invite the device repository reports as received. Only then is the
 * invitation shown and the invitation list refreshed. Both display steps rewrite the same payload
 * object in place.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Resources;
using BrareVan.UI.Localization.Extensions;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Extensions;
using Action = LorbeRel.Core.Models.NotificationCenter.Contracts.Action;

namespace BrareVan.LorbeRel.Meshnet.App.NotificationCenter;

internal class MeshnetInviteDeviceNotificationProcessor : INotificationProcessor
{
    private readonly IPushNotificationPresenter _pushNotificationPresenter;
    private readonly IInAppNotificationPresenter _inAppNotificationPresenter;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetService _service;

    public MeshnetInviteDeviceNotificationProcessor(
        IPushNotificationPresenter pushNotificationPresenter,
        IInAppNotificationPresenter inAppNotificationPresenter,
        IMeshnetDeviceRepository meshnetDeviceRepository,
        IEventFacade eventFacade,
        IMeshnetService service)
    {
        _pushNotificationPresenter = pushNotificationPresenter;
        _inAppNotificationPresenter = inAppNotificationPresenter;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _eventFacade = eventFacade;
        _service = service;
    }

    public bool CanProcess(NotificationCenterPayload payload)
    {
        // Both the regular and the QA invitation types are routed here, and Process rewrites the
        // QA type to the regular one.
        return payload.IsOfType(InAppNotificationEventType.MeshnetInvitation)
               || payload.IsOfType(InAppNotificationEventType.MeshnetInvitationQa);
    }

    public async Task Process(NotificationCenterPayload payload)
    {
        string? firstAction = payload?.Message?.UserNotification?.Actions?.First().Url;
        // A missing URL, or a URL without a token parameter, gives an empty token. When Meshnet is
        // not off, the membership check below rejects that empty token.
        var notificationToken = GetParam("token", firstAction);

        if (await _service.GetMeshnetState() == MeshnetState.Off)
        {
            await PublishNotifications(payload!);
            await _eventFacade.Publish(new ShowPendingInvitationsBlock());
            return;
        }

        var receivedInvites = (await _meshnetDeviceRepository.GetReceivedInvites()).Select(x => x.Token).ToArray();
        var notification = payload?.Message?.Data?.Event;

        if (notification is not null && notification.Type == InAppNotificationEventType.MeshnetInvitationQa)
        {
            // For QA invitations the repository list is replaced by the notification's own token,
            // so any non-empty token passes. The shared event's type is also rewritten to the
            // regular invitation.
            receivedInvites = [notificationToken];
            notification.Type = InAppNotificationEventType.MeshnetInvitation;
        }

        // With no received invites there is nothing to match, so nothing is shown.
        if (receivedInvites.Length == 0)
        {
            return;
        }

        if (string.IsNullOrEmpty(notificationToken) || !receivedInvites.Contains(notificationToken))
        {
            return;
        }

        await PublishNotifications(payload!);
        await _eventFacade.Publish(new RefreshMeshnetInvitationList());
    }

    private async Task PublishNotifications(NotificationCenterPayload payload)
    {
        // The toast step runs first because it reads the event's attribute Body before the in-app
        // step overwrites it. In reverse order, the toast would format an already formatted body.
        var pushNotificationPayload = AdjustToastNotificationData(payload);

        if (pushNotificationPayload is not null)
        {
            await _pushNotificationPresenter.ProcessNotification(pushNotificationPayload);
        }

        var inAppPushNotificationPayload = AdjustInAppNotificationData(payload);

        if (inAppPushNotificationPayload is not null)
        {
            await _inAppNotificationPresenter.ProcessNotification(inAppPushNotificationPayload);
        }
    }

    /// <summary>
    /// Parses data as a query string and returns the named value. Null data or a missing key yields
    /// an empty string.
    /// </summary>
    private static string GetParam(string param, string? data)
    {
        if (data is null)
        {
            return string.Empty;
        }
        return HttpUtility.ParseQueryString(data)[param] ?? string.Empty;
    }

    private static NotificationCenterPayload? AdjustToastNotificationData(NotificationCenterPayload payload)
    {
        if (payload?.Message?.UserNotification?.Actions?[0] is not null)
        {
            // The first action's name becomes the reject-action translation key value.
            payload!.Message.UserNotification.Actions[0].Name = TranslationKeys.NotificationActionReject.GetEnumValue();
        }

        if (payload?.Message?.UserNotification is not null)
        {
            var body = payload.Message.Data?.Event?.Attributes?.Body;
            payload.Message.UserNotification.Title = TranslationKeys.NotificationTitleNewMeshnetInvite.GetEnumValue();
            // The event's original Body is placed into the new-invite body template; string.Format
            // writes a null Body as empty text.
            payload.Message.UserNotification.Body = string.Format(
                TranslationKeys.NotificationBodyNewMeshnetInvite.GetEnumValue(),
                body);
        }

        return payload;
    }

    private static NotificationCenterPayload? AdjustInAppNotificationData(NotificationCenterPayload? payload)
    {
        if (payload?.Message?.UserNotification?.Actions?[0] is not null)
        {
            // When the toast has a first action, the event's call-to-action label is set to the
            // reject-action key value.
            payload.Message.Data!.Event.Attributes.CtaName =
                TranslationKeys.NotificationActionReject.GetEnumValue();
        }

        if (payload?.Message?.UserNotification is not null)
        {
            var body = payload?.Message?.Data?.Event?.Attributes?.Body;
            // Unlike the toast step, this writes the title and body to the event attributes. Body
            // is read before it is overwritten, so the template receives the original text.
            payload!.Message.Data!.Event.Attributes.Title =
                TranslationKeys.NotificationTitleNewMeshnetInvite.GetEnumValue();
            payload.Message.Data.Event.Attributes.Body = string.Format(
                TranslationKeys.NotificationBodyNewMeshnetInvite.GetEnumValue(),
                body);
        }

        return payload;
    }
}
