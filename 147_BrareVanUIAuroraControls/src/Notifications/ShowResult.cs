/*
 * Show outcomes; None is zero, so an unset result reads as None.
 */
namespace BrareVan.UI.Aurora.Controls.Notifications;

public enum ShowResult
{
    None,
    Success,
    Busy,
    AreaNotFound
}
