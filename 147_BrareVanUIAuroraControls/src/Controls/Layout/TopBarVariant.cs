/*
 * Two top bar variants; Full is zero and so the default.
 */
namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

public enum TopBarVariant
{
    Full,
    Minimal
}
