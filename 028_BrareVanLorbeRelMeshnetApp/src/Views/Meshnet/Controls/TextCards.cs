using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Controls;

/// <summary>A heading over optional header and subtitle content (the "update required" screen).</summary>
internal class UninitializedText : StackPanel
{
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
        nameof(Title), typeof(string), typeof(UninitializedText), new PropertyMetadata(null, OnChanged));

    public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
        nameof(Header), typeof(UIElement), typeof(UninitializedText), new PropertyMetadata(null, OnChanged));

    public static readonly DependencyProperty SubtitleProperty = DependencyProperty.Register(
        nameof(Subtitle), typeof(UIElement), typeof(UninitializedText), new PropertyMetadata(null, OnChanged));

    public string? Title
    {
        get => (string?)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public UIElement? Header
    {
        get => (UIElement?)GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public UIElement? Subtitle
    {
        get => (UIElement?)GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }

    private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var panel = (UninitializedText)d;
        panel.Children.Clear();
        panel.Children.Add(new TextBlock { Text = panel.Title, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap });
        foreach (var part in new[] { panel.Header, panel.Subtitle })
        {
            if (part is not null)
            {
                panel.Children.Add(part);
            }
        }
    }
}

/// <summary>A title and a description, shown while <see cref="ShieldVisibility"/> is Visible.</summary>
internal class ShieldCard : StackPanel
{
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
        nameof(Title), typeof(string), typeof(ShieldCard), new PropertyMetadata(null, OnChanged));

    public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(
        nameof(Description), typeof(string), typeof(ShieldCard), new PropertyMetadata(null, OnChanged));

    public static readonly DependencyProperty ShieldVisibilityProperty = DependencyProperty.Register(
        nameof(ShieldVisibility), typeof(Visibility), typeof(ShieldCard),
        new PropertyMetadata(Visibility.Visible, (d, e) => ((ShieldCard)d).Visibility = (Visibility)e.NewValue));

    public string? Title
    {
        get => (string?)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Description
    {
        get => (string?)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public Visibility ShieldVisibility
    {
        get => (Visibility)GetValue(ShieldVisibilityProperty);
        set => SetValue(ShieldVisibilityProperty, value);
    }

    private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var card = (ShieldCard)d;
        card.Children.Clear();
        card.Children.Add(new TextBlock { Text = card.Title, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap });
        card.Children.Add(new TextBlock { Text = card.Description, TextWrapping = TextWrapping.Wrap });
    }
}
