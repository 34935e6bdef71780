/*
 * A named display region that asynchronously shows content under a string id with options,
 * returning a bool, and closes notifications either by id or all at once.
 */
namespace RalsaFen.Controls.Controls.Notifications;

using RalsaFen.Controls.Notifications;
using System.Threading.Tasks;

public interface INotificationArea
{
    string AreaName { get; }

    Task<bool> Show(string id, object content, NotificationOptions options);

    Task Close(string id);

    Task CloseAll();
}
