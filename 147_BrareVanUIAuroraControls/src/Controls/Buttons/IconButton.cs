using BrareVan.UI.Aurora.Controls.Controls.Icons;

namespace BrareVan.UI.Aurora.Controls.Controls.Buttons;

/// <summary>
/// Button showing only an icon.
/// </summary>
public class IconButton : Button
{
    public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
        nameof(Icon), typeof(Icon), typeof(IconButton), new PropertyMetadata(null));

    static IconButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(IconButton), new FrameworkPropertyMetadata(typeof(IconButton)));
    }

    public Icon? Icon
    {
        get => (Icon?)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }
}
