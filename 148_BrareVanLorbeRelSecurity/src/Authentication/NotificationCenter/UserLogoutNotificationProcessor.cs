/*
 * Handles notification-center payloads of the user-logout type. It first tries a forced
 * reauthorization and publishes a LogoutRequested event only when that attempt fails, so a session
 * that can still be authorized is kept. After either branch, the payload's history item is marked
 * as cleared. Any exception is logged and not rethrown to the caller.
 */
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Messages.Login;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Security.Authentication.NotificationCenter;

public class UserLogoutNotificationProcessor : INotificationProcessor
{
    private readonly INotificationCenterHistory _notificationCenterHistory;
    private readonly ILorbeRelAuthorizer _lorbeRelAuthorizer;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<UserLogoutNotificationProcessor> _logger;
    private readonly IDeveloperAnalytics _developerAnalytics;

    public UserLogoutNotificationProcessor(
        INotificationCenterHistory notificationCenterHistory,
        IEventFacade eventFacade,
        ILogger<UserLogoutNotificationProcessor> logger,
        ILorbeRelAuthorizer lorbeRelAuthorizer,
        IDeveloperAnalytics developerAnalytics)
    {
        _notificationCenterHistory = notificationCenterHistory;
        _lorbeRelAuthorizer = lorbeRelAuthorizer;
        _eventFacade = eventFacade;
        _logger = logger;
        _developerAnalytics = developerAnalytics;
    }

    /// <summary>
    /// Chooses the payload only by its event type; Process assumes this check has already passed.
    /// </summary>
    public bool CanProcess(NotificationCenterPayload payload) => payload.IsOfType(InAppNotificationEventType.UserLogout);

    public async Task Process(NotificationCenterPayload notificationCenterPayload)
    {
        _logger.LogInformation("Received user logout message");

        try
        {
            _logger.LogDebug("Try to reauthorize");
            // A successful forced reauthorization means the stored token still works, so the
            // logout notification is ignored.
            if (!(await _lorbeRelAuthorizer.TryForceAuthorize()).Success)
            {
                _logger.LogDebug("Logout notification message valid, should logout");
                await _eventFacade.PublishAsync(new LogoutRequested(LogoutOrigin.UserLogout), default);
            }
            else
            {
                _logger.LogDebug("Token was valid, logout will not be executed.");
            }

            // Runs only if reauthorization and publishing did not throw; on an exception the catch
            // skips it and the history item stays uncleared.
            MarkHistoryItemAsCleared(notificationCenterPayload);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Logout by notification center encountered an error");
        }
    }

    private void MarkHistoryItemAsCleared(NotificationCenterPayload notificationCenterPayload)
    {
        // Any null level in this chain yields null, and then no history item is touched.
        var messageId = notificationCenterPayload?.Message?.Data?.Metadata?.MessageId;
        if (messageId != null)
        {
            _notificationCenterHistory.MarkHistoryItemAsCleared(messageId);
        }
    }
}
