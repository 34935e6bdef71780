/*
 * The two themes; Light has value 0, so it is what default(Theme) yields.
 */
namespace RalsaFen.Controls.Theming;

public enum Theme
{
    Light,
    Dark
}
