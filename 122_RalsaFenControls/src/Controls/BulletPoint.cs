/*
 * Defines a control whose Text and TextStyle are registered dependency properties, so they can be
 * bound and styled. TextStyle only accepts styles written for TextBlock.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls;

public class BulletPoint : Control
{
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register("Text", typeof(string), typeof(BulletPoint), new PropertyMetadata());
    
    public static readonly DependencyProperty TextStyleProperty = DependencyProperty.Register(
        "TextStyle",
        typeof(Style),
        typeof(BulletPoint),
        new PropertyMetadata(null),
        ValidateStyleTargetTypeIsTextBlock);

    /// <summary>
    /// Accepts null, which clears the style, and any Style whose TargetType is exactly TextBlock. A
    /// style for a type derived from TextBlock, or any value that is not a Style, returns false,
    /// and WPF then rejects the assignment.
    /// </summary>
    private static bool ValidateStyleTargetTypeIsTextBlock(object? value)
    {
        if (value == null)
        {
            return true;
        }

        if (value is not Style style)
        {
            return false;
        }

        return style.TargetType == typeof(TextBlock);
    }

    public Style TextStyle
    {
        get => (Style)GetValue(TextStyleProperty);
        set => SetValue(TextStyleProperty, value);
    }
   
    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }
}
