/*
 * Clears shared notifications when the user signs out: if OnUserChanged receives a user who is not
 * logged in, it asks the notification manager, through the dispatcher, to close everything in the
 * common notification area. A user who is still logged in leaves notifications untouched.
 */
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Enums;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.UI.Aurora.Controls.Notifications;
using IDispatcher = BrareVan.LorbeRel.Shell.Abstractions.Dispatchers.IDispatcher;

namespace BrareVan.LorbeRel.Notifications.Handlers;

public class NotificationsCleanup : IOnUserChange
{
    private readonly INotificationManager _notificationManager;
    private readonly IDispatcher _dispatcher;
    private const string NotificationArea = "CommonNotificationArea";

    public NotificationsCleanup(
        INotificationManager notificationManager,
        IDispatcher dispatcher
        )
    {
        _notificationManager = notificationManager;
        _dispatcher = dispatcher;
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        if (!user.IsLoggedIn())
        {
            await _dispatcher.InvokeAsync(async () => await _notificationManager.CloseAllInArea(NotificationArea));
        }
    }
}
