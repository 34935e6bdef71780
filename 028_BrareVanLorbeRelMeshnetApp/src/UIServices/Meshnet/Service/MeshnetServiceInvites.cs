/*
 * Wraps the Meshnet device repository's invitation calls so that failures become status values or
 * empty arrays instead of escaping, and reports them through the error log. Invite and accept go
 * through SafeExecute, which validates the returned status, runs an optional follow-up such as the
 * Meshnet refresh after an accept, and turns exceptions into an Error status that keeps the error
 * code. It also removes in-app invitation notifications whose tokens match no received invitation,
 * publishing preview-clear and expired messages for each one.
 */
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Errors;
using BrareVan.LorbeRel.Meshnet.App.Validations;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Shared;
using IEventFacade = BrareVan.Communication.InProcess.IEventFacade;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;

internal class MeshnetServiceInvites : IMeshnetServiceInvites
{
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly IMeshnetServiceRefresher _meshnetServiceRefresher;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger _log;
    private readonly IInAppNotificationService _notificationService;
    private readonly IDeveloperAnalytics _developerAnalytics;

    /// <summary>
    /// A MeshnetException with one of these codes is logged at information level in SafeExecute
    /// instead of going through ReportToCrash.
    /// </summary>
    private readonly int[] _discardedErrors =
    [
        101116,
        101108,
        101107
    ];

    public MeshnetServiceInvites(
        IMeshnetDeviceRepository meshnetDeviceRepository,
        IMeshnetServiceRefresher meshnetServiceRefresher,
        IInAppNotificationService notificationService,
        IEventFacade eventFacade,
        ILogger<MeshnetServiceInvites> logger,
        IDeveloperAnalytics developerAnalytics)
    {
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _meshnetServiceRefresher = meshnetServiceRefresher;
        _eventFacade = eventFacade;
        _log = logger;
        _notificationService = notificationService;
        _developerAnalytics = developerAnalytics;
    }

    public async Task<MeshnetReturnStatusWithError> InviteDevice(string email, bool allowIncomingConnection, bool allowTrafficRouting,
        bool allowPeerLocalNetworkAccess, bool allowPeerSendFiles)
    {
        return await SafeExecute(async () =>
        {
            return await _meshnetDeviceRepository.InviteDevice(email, allowIncomingConnection, allowTrafficRouting,
                allowPeerLocalNetworkAccess, allowPeerSendFiles);
        }, "Failed to invite device", MeshnetExceptionType.InviteFailed);
    }

    public async Task<MeshnetReturnStatusWithError> AcceptInvite(string inviteToken, bool allowIncomingConnection, bool allowTrafficRouting,
        bool allowPeerLocalNetworkAccess, bool allowPeerSendFiles)
    {
        // The refresh follow-up runs only when the accept call returns without throwing and
        // validation does not throw. A status left as Error but not thrown, such as one whose code
        // is in the analytics list, still triggers it.
        return await SafeExecute(async () =>
        {
            return await _meshnetDeviceRepository.AcceptInvite(inviteToken, allowIncomingConnection,
                allowTrafficRouting, allowPeerLocalNetworkAccess, allowPeerSendFiles).ConfigureAwait(false);
        }, "Failed to accept invite", MeshnetExceptionType.InviteAcceptFailed,
            () => _meshnetServiceRefresher.Refresh());
    }

    public async Task<MeshnetReturnStatus> CancelInvite(string inviteToken)
    {
        try
        {
            var result = await _meshnetDeviceRepository.CancelInvite(inviteToken).ConfigureAwait(false);

            // This overload throws for every Error status, so a failed cancel is caught below,
            // reported and turned back into MeshnetReturnStatus.Error.
            return result.ExecuteWithValidate(MeshnetExceptionType.InviteCancelFailed, "Failed to cancel invite.");
        }
        catch (Exception ex)
        {
            ReportToCrash(MeshnetExceptionType.InviteCancelFailed, "Failed to cancel invite", ex);
            return MeshnetReturnStatus.Error;
        }
    }

    public async Task<MeshnetReturnStatusWithError> RejectInvite(string inviteToken)
    {
        try
        {
            return await _meshnetDeviceRepository.RejectInvite(inviteToken);
        }
        catch (Exception e)
        {
            ReportToCrash(MeshnetExceptionType.InviteRejectFailed, "Failed to reject invite", e);
            return MeshnetReturnStatusWithError.Success();
        }
    }

    public void SyncNotificationWithReceivedInvites(MeshnetInvitation[] receivedInvites)
    {
        // Only MeshnetInvitation notifications are checked, and the first action's Parameters
        // string is treated as holding the token.
        foreach (var notificationData in _notificationService.GetNotifications())
        {
            if (notificationData.InAppNotificationType == InAppNotificationEventType.MeshnetInvitation)
            {
                var invitationToken = notificationData.AppNotification?.Actions?.First().Parameters;
                // Matching is by substring: a notification is kept when its parameters contain the
                // token of any received invitation. An empty receivedInvites removes every
                // notification that has a token.
                if (invitationToken is not null && receivedInvites.FirstOrDefault(x => invitationToken.Contains(x.Token)) is null)
                {
                    // The preview is cleared only when some notification's parameters contain the
                    // token and that notification has a non-blank MessageId.
                    var notificationId = GetNotificationId(invitationToken);
                    if (!string.IsNullOrWhiteSpace(notificationId))
                    {
                        // These publish tasks are not awaited; they are handed to SafeIgnore
                        // together with the logger.
                        _eventFacade.Publish(new InAppNotificationPreviewClearMessage(notificationId)).SafeIgnore(_log);
                    }

                    _notificationService.DeleteMeshnetInvitationNotification(invitationToken);
                    _eventFacade.Publish(new InAppNotificationExpired(notificationData.Id)).SafeIgnore(_log);
                }
            }
        }
    }

    public async Task<MeshnetInvitation[]> GetSentInvites()
    {
        try
        {
            return await _meshnetDeviceRepository.GetSentInvites();
        }
        catch (Exception e)
        {
            // Both list queries return an empty array after reporting a failure, so callers cannot
            // tell a failed fetch from having no invitations.
            ReportToCrash(MeshnetExceptionType.GetSentInvitesFailed, "Failed to get sent Meshnet invites", e);
            return [];
        }
    }

    public async Task<MeshnetInvitation[]> GetReceivedInvites()
    {
        try
        {
            return await _meshnetDeviceRepository.GetReceivedInvites();
        }
        catch (Exception e)
        {
            ReportToCrash(MeshnetExceptionType.GetReceivedInvitesFailed, "Failed to get received Meshnet invites", e);
            return [];
        }
    }

    private void ReportToCrash(MeshnetExceptionType type, string statusError, Exception e)
    {
        // Wraps the caught exception in a MeshnetInviteException whose message joins the status
        // text and the original message, for example "Failed to cancel invite: <message>", and
        // logs it as an error report.
        _log.LogErrorReport(new MeshnetInviteException(type, $"{statusError}: {e.Message}", e).StampStackTrace(), "Meshnet error: {StatusError}", statusError);
    }

    private async Task<MeshnetReturnStatusWithError> SafeExecute(Func<Task<MeshnetReturnStatusWithError>> func,
        string statusError, MeshnetExceptionType exceptionType, Func<Task>? additionalFunc = null)
    {
        try
        {
            var result = await func();

            var acceptInviteReturnStatus = result.ExecuteWithValidate(exceptionType, _developerAnalytics);

            if (additionalFunc is not null)
            {
                await additionalFunc();
            }

            return acceptInviteReturnStatus;
        }
        catch (Exception e)
        {
            // Only a MeshnetException carries a code. Any other exception maps to 0, which is not
            // in the discarded list, so it is always reported.
            int errorCode = e is MeshnetException me ? me.ErrorCode : 0;
            // Example: a returned Error status with code 101107 is not in the analytics list, so
            // ExecuteWithValidate throws a MeshnetException with that code. It lands here and is
            // only logged at information level.
            if (_discardedErrors.Contains(errorCode))
            {
                _log.LogInformation(e, "{StatusError}", statusError);
            }
            else
            {
                ReportToCrash(exceptionType, $"{statusError}. Error code: {errorCode}", e);
            }

            return new MeshnetReturnStatusWithError(e.Message, MeshnetReturnStatus.Error, errorCode);
        }
    }

    private string GetNotificationId(string inviteToken)
    {
        // Searches all notifications of any type for the first one whose first action parameters
        // contain the token. Returns its MessageId, or an empty string when none matches.
        return
            _notificationService.GetNotifications().FirstOrDefault(notificationData => notificationData.AppNotification?.Actions?.First().Parameters.Contains(inviteToken) ?? false)?
                .MessageId ?? string.Empty;
    }
}
