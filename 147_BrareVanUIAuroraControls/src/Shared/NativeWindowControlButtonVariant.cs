/*
 * Four window button kinds; Minimize is zero and Close is three.
 */
namespace BrareVan.UI.Aurora.Controls.Shared;

public enum NativeWindowControlButtonVariant
{
    Minimize,
    Maximize,
    Restore,
    Close
}
