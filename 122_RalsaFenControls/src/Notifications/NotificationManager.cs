/*
 * Routes notification messages to registered display areas and queues those that cannot be shown
 * yet. Areas live in a static list shared by all manager instances. Show and ShowNext both run
 * under an async lock and call ShowNotification. ShowNotification moves onto the dispatcher
 * thread, fills in default timings, finds the area whose name matches and asks it to show the
 * message. A message blocked by CanShowNotification or refused by its area is queued, and ShowNext
 * later drains the queue in order. CloseNotification removes a message by Id from the queue and
 * from the areas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RalsaFen.Controls.Controls.Notifications;
using RalsaFen.Controls.Helpers;


namespace RalsaFen.Controls.Notifications
{
    public class NotificationManager : INotificationManager
    {
        private const int ExpirationTimeDefaultInSeconds = 30;
        private const int GracePeriodDefaultInSeconds = 5;

        /// <summary>
        /// Static, so areas added through AddArea are seen by every manager; the same name may be
        /// added twice, and ShowNotification takes the first match.
        /// </summary>
        private static readonly List<INotificationArea> Areas = new List<INotificationArea>();

        private readonly IDispatcher _dispatcher;
        private readonly Queue<INotificationMessage> _notificationsQueue = new();
        private readonly AsyncLock _lock = new();

        /// <summary>
        /// Checked before each show attempt; false makes Show queue the message and ShowNext return
        /// without touching the queue.
        /// </summary>
        public Func<bool> CanShowNotification { get; set; } = () => true;

        public NotificationManager(
            IDispatcher dispatcher,
            Func<bool>? canShowPredicate = null)
        {
            _dispatcher = dispatcher;
            if (canShowPredicate is not null)
            {
                this.CanShowNotification = canShowPredicate;
            }
        }

        public static void AddArea(INotificationArea area)
        {
            Areas.Add(area);
        }

        public async Task Show(INotificationMessage notification)
        {
            using (await _lock.LockAsync())
            {
                var showResult = ShowResult.None;
                if (CanShowNotification())
                {
                    showResult = await ShowNotification(notification);
                }

                // AreaNotFound, like Success, means the message is not queued; None and Busy put
                // it at the back of the queue.
                switch (showResult)
                {
                    case ShowResult.Success:
                    case ShowResult.AreaNotFound:
                        break;

                    default:
                        _notificationsQueue.Enqueue(notification);
                        break;
                }
            }
        }

        public async Task ShowNext()
        {
            using (await _lock.LockAsync())
            {
                if (!CanShowNotification())
                {
                    return;
                }

                // Peek keeps the head queued if its area reports Busy, and the loop stops there to
                // keep order. For example, with queue [A, B, C], if A shows and B's area is busy,
                // A is dequeued and B stays at the head. An AreaNotFound head is dropped but also
                // ends the loop.
                bool next = true;
                while (next)
                {
                    if (_notificationsQueue.Count > 0)
                    {
                        var notification = _notificationsQueue.Peek();
                        var showResult = await ShowNotification(notification);

                        next = showResult == ShowResult.Success;
                        if (next || showResult == ShowResult.AreaNotFound)
                        {
                            _notificationsQueue.Dequeue();
                        }
                    }
                    else
                    {
                        next = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs outside the lock and leaves the queue as it is, so queued messages can still appear
        /// on a later ShowNext.
        /// </summary>
        public async Task CloseAll()
        {
            foreach (INotificationArea area in Areas)
            {
                await area.CloseAll();
            }
        }

        public async Task CloseNotification(string? notificationIdToRemove)
        {
            if (notificationIdToRemove is null)
            {
                return;
            }
            using (await _lock.LockAsync())
            {
                // Queue has no remove-by-id, so it is rebuilt: every item is drained, those with a
                // different Id go to a temporary queue, then return in their original order; all
                // items sharing the Id are removed.
                Queue<INotificationMessage> tempContainer = new();
                while (_notificationsQueue.Count > 0)
                {
                    INotificationMessage current = _notificationsQueue.Dequeue();
                    if (current.Id != notificationIdToRemove)
                    {
                        tempContainer.Enqueue(current);
                    }
                }

                while (tempContainer.Count > 0)
                {
                    _notificationsQueue.Enqueue(tempContainer.Dequeue());
                }
            }

            // Areas are told to close after the lock is released, and every area gets the call,
            // not only the one named in the message.
            foreach (INotificationArea area in Areas)
            {
                await area.Close(notificationIdToRemove);
            }
        }

        private async Task<ShowResult> ShowNotification(INotificationMessage notification)
        {
            // Off the dispatcher thread, the whole method is rerun through the dispatcher and its
            // result awaited, so the area calls below run on that thread.
            if (_dispatcher.CheckAccess() == false)
            {
                return await _dispatcher.InvokeAsync(async () => await ShowNotification(notification));
            }

            // The ??= writes the defaults back into the message, so a queued message keeps the
            // same timings on retry: 30 s expiry and 5 s grace unless set.
            var options = new NotificationOptions
            {
                ExpirationTime = notification.ExpirationTime ??= TimeSpan.FromSeconds(ExpirationTimeDefaultInSeconds),
                GracePeriod = notification.GracePeriod ??= TimeSpan.FromSeconds(GracePeriodDefaultInSeconds),
                OnClick = notification.OnClick,
                OnClose = notification.OnClose,
                OnCloseClick = notification.OnCloseClick,
            };

            var area = Areas.FirstOrDefault(a => a?.AreaName == notification.AreaName);
            if (area is null)
            {
                return ShowResult.AreaNotFound;
            }

            // A false from the area is reported as Busy, which makes Show queue the message or
            // ShowNext keep it at the head.
            if (await area.Show(notification.Id, notification.Content, options) == false)
            {
                return ShowResult.Busy;
            }
            // OnShown runs only after the area has accepted the message.
            notification.OnShown?.Invoke();

            return ShowResult.Success;
        }
    }
}
