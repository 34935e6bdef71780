using BrareVan.UI.Aurora.Controls.Controls.Layout.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>
/// Content container with an optional tagline, heading and sub-heading.
/// </summary>
public class Card : ContentControl
{
    public static readonly DependencyProperty HeadingProperty = DependencyProperty.Register(nameof(Heading), typeof(string), typeof(Card));
    public static readonly DependencyProperty SubHeadingProperty = DependencyProperty.Register(nameof(SubHeading), typeof(string), typeof(Card));
    public static readonly DependencyProperty TaglineProperty = DependencyProperty.Register(nameof(Tagline), typeof(string), typeof(Card));

    static Card()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Card), new FrameworkPropertyMetadata(typeof(Card)));
    }

    public string? Heading
    {
        get => (string?)GetValue(HeadingProperty);
        set => SetValue(HeadingProperty, value);
    }

    public string? SubHeading
    {
        get => (string?)GetValue(SubHeadingProperty);
        set => SetValue(SubHeadingProperty, value);
    }

    public string? Tagline
    {
        get => (string?)GetValue(TaglineProperty);
        set => SetValue(TaglineProperty, value);
    }

    protected override AutomationPeer OnCreateAutomationPeer() => new CardAutomationPeer(this);
}
