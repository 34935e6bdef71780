/*
 * A sealed content control that holds a Button in a dependency property that defaults to null.
 * Nothing in this class reads or sets that value.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Buttons;

public sealed class ButtonContainer : ContentControl
{
    public ButtonContainer()
    {
    }

    public static readonly DependencyProperty ButtonProperty =
        DependencyProperty.Register(nameof(Button), typeof(Button), typeof(ButtonContainer),
            new PropertyMetadata(null));

    static ButtonContainer()
    {
        // The default style key is set to null here, not to the control's own type as the other
        // controls in this code do.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonContainer), new FrameworkPropertyMetadata((object)null));
    }

    public Button Button
    {
        get => (Button)GetValue(ButtonProperty);
        set => SetValue(ButtonProperty, value);
    }
}
