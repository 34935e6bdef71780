using BrareVan.UI.Aurora.Controls.Controls.Notifications;

namespace BrareVan.UI.Aurora.Controls.Notifications;

/// <summary>
/// Shows toasts one at a time in the area they name; those that cannot be shown yet are queued
/// and retried in order by ShowNext. Expiry defaults to 30 s and the grace period to 5 s.
/// </summary>
public class NotificationManager(IDispatcher dispatcher, Func<bool>? canShowPredicate = null) : INotificationManager
{
    private static readonly List<INotificationArea> Areas = new();

    private readonly Queue<INotificationMessage> _queue = new();
    private readonly AsyncLock _lock = new();

    public Func<bool> CanShowNotification { get; set; } = canShowPredicate ?? (() => true);

    public static void AddArea(INotificationArea area) => Areas.Add(area);

    public async Task Show(INotificationMessage notification)
    {
        using (await _lock.LockAsync())
        {
            var result = CanShowNotification() ? await ShowNotification(notification) : ShowResult.None;
            if (result is not (ShowResult.Success or ShowResult.AreaNotFound))
            {
                _queue.Enqueue(notification);
            }
        }
    }

    public async Task ShowNext()
    {
        using (await _lock.LockAsync())
        {
            while (CanShowNotification() && _queue.Count > 0)
            {
                var result = await ShowNotification(_queue.Peek());
                if (result is ShowResult.Success or ShowResult.AreaNotFound)
                {
                    _queue.Dequeue();
                }

                if (result != ShowResult.Success)
                {
                    break;
                }
            }
        }
    }

    public async Task CloseAll()
    {
        foreach (var area in Areas)
        {
            await area.CloseAll();
        }
    }

    public async Task CloseAllInArea(string area)
    {
        foreach (var match in Areas.Where(a => a.AreaName == area))
        {
            await match.CloseAll();
        }
    }

    public async Task CloseNotification(string id)
    {
        using (await _lock.LockAsync())
        {
            var rest = _queue.Where(n => n.Id != id).ToList();
            _queue.Clear();
            rest.ForEach(_queue.Enqueue);
        }

        foreach (var area in Areas)
        {
            await area.Close(id);
        }
    }

    private async Task<ShowResult> ShowNotification(INotificationMessage notification)
    {
        if (!dispatcher.CheckAccess())
        {
            return await dispatcher.InvokeAsync(() => ShowNotification(notification));
        }

        var area = Areas.FirstOrDefault(a => a.AreaName == notification.AreaName);
        if (area is null)
        {
            return ShowResult.AreaNotFound;
        }

        var options = new NotificationOptions
        {
            ExpirationTime = notification.ExpirationTime ??= TimeSpan.FromSeconds(30),
            GracePeriod = notification.GracePeriod ??= TimeSpan.FromSeconds(5),
            IsClosable = notification.IsClosable,
            CloseButtonAutomationName = notification.CloseButtonAutomationName,
            OnClick = notification.OnClick,
            OnClose = notification.OnClose,
            OnCloseClick = notification.OnCloseClick,
        };

        if (!await area.Show(notification.Id, notification.Content, options))
        {
            return ShowResult.Busy;
        }

        notification.OnShown?.Invoke();
        return ShowResult.Success;
    }
}
