/*
 * A sealed StandardButton with its own default style key, so it gets a separate look but the same
 * click, busy and tooltip behaviour, and it carries the InfoBarControl and ControlBarControl
 * attributes.
 */
using System.Windows;
using RalsaFen.Controls.Controls.Bars;

namespace RalsaFen.Controls.Controls.Buttons;

[InfoBarControl]
[ControlBarControl]
public sealed class TextButton : StandardButton
{
    static TextButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TextButton),
            new FrameworkPropertyMetadata(typeof(TextButton)));
    }
}
