using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Buttons;

/// <summary>
/// Push button styled by Variant and Appearance.
/// </summary>
public class Button : System.Windows.Controls.Button
{
    public static readonly DependencyProperty VariantProperty = DependencyProperty.Register(
        nameof(Variant), typeof(Variant), typeof(Button), new PropertyMetadata(default(Variant)));

    public static readonly DependencyProperty AppearanceProperty = DependencyProperty.Register(
        nameof(Appearance), typeof(Appearance), typeof(Button), new PropertyMetadata(default(Appearance)));

    static Button()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(typeof(Button)));
    }

    public Variant Variant
    {
        get => (Variant)GetValue(VariantProperty);
        set => SetValue(VariantProperty, value);
    }

    public Appearance Appearance
    {
        get => (Appearance)GetValue(AppearanceProperty);
        set => SetValue(AppearanceProperty, value);
    }
}
