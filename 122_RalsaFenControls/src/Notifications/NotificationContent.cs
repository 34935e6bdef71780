using System;

namespace RalsaFen.Controls.Notifications
{
    /// <summary>
    /// Represents the content of a notification, including title, message, and severity.
    /// </summary>
    public class NotificationContent
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public NotificationType Type { get; set; }

        /// <summary>
        /// Type is left out of the text. A null Title or Message renders as an empty string.
        /// </summary>
        public override string ToString()
        {
            return $"Notification {Title} {Message}";
        }
    }

}
