/*
 * Two themes; Light is zero, so an unset Theme reads as Light.
 */
namespace BrareVan.UI.Aurora.Controls.Theming;

public enum Theme
{
    Light,
    Dark
}
