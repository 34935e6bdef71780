/*
 * Outcome of showing a notification (none, success, busy or area not found), as yielded by
 * IDispatcher.InvokeAsync.
 */
namespace RalsaFen.Controls.Notifications;

public enum ShowResult
{
    None,

    Success,

    Busy,

    AreaNotFound
}
