/*
 * Four sizes, from Lg at zero down to Xs at three.
 */
namespace BrareVan.UI.Aurora.Controls.Shared;

public enum ComponentSize
{
    Lg,
    Md,
    Sm,
    Xs
}
