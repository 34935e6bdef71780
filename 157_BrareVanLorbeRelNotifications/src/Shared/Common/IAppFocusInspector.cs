/*
 * Declares two separate yes-or-no checks: whether the application is in focus, and whether it is
 * active.
 */
namespace BrareVan.LorbeRel.Notifications.Shared.Common;

public interface IAppFocusInspector
{
    bool IsApplicationInFocus();

    bool IsApplicationActive();
}
