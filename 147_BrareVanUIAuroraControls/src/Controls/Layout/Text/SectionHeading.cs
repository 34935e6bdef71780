namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

/// <summary>A section's title above its content.</summary>
public class SectionHeading : ContentControl
{
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(SectionHeading));

    static SectionHeading() => DefaultStyleKeyProperty.OverrideMetadata(typeof(SectionHeading), new FrameworkPropertyMetadata(typeof(SectionHeading)));

    public string? Title
    {
        get => (string?)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }
}
