/*
 * A sealed StandardButton variant whose static constructor makes WPF look up a default style keyed
 * to its own type.
 */
using System.Windows;
using RalsaFen.Controls.Controls.Bars;

namespace RalsaFen.Controls.Controls.Buttons;

[InfoBarControl]
[ControlBarControl]
[CardControl]
#nullable disable
public sealed class AccentButton : StandardButton
{
    static AccentButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(AccentButton),
            new FrameworkPropertyMetadata(typeof(AccentButton)));
    }
}
