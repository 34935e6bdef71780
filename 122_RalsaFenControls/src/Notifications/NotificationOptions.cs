/*
 * Per-notification settings handed to an area's Show: expiry and grace times, plus click and close
 * callbacks.
 */
using System;

namespace RalsaFen.Controls.Notifications
{
    public sealed class NotificationOptions
    {
        public TimeSpan? ExpirationTime { get; set; }
        public TimeSpan? GracePeriod { get; set; }
        public Action? OnClick { get; set; }
        public Action? OnClose { get; set; }
        public Action? OnCloseClick { get; set; }
    }
}
