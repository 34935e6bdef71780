using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.TextField;

/// <summary>One-line text field with a header, a hint and a count of characters still allowed.</summary>
public class TextFieldSingleLineV2 : Control
{
    public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(string), typeof(TextFieldSingleLineV2));
    public static readonly DependencyProperty HintTextProperty = DependencyProperty.Register(nameof(HintText), typeof(string), typeof(TextFieldSingleLineV2));
    public static readonly DependencyProperty BindableTextProperty = DependencyProperty.Register(nameof(BindableText), typeof(string), typeof(TextFieldSingleLineV2),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    public static readonly DependencyProperty CharactersRemainingCountProperty = DependencyProperty.Register(nameof(CharactersRemainingCount), typeof(int), typeof(TextFieldSingleLineV2));

    static TextFieldSingleLineV2() => DefaultStyleKeyProperty.OverrideMetadata(typeof(TextFieldSingleLineV2), new FrameworkPropertyMetadata(typeof(TextFieldSingleLineV2)));

    public string? Header
    {
        get => (string?)GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public string? HintText
    {
        get => (string?)GetValue(HintTextProperty);
        set => SetValue(HintTextProperty, value);
    }

    public string BindableText
    {
        get => (string)GetValue(BindableTextProperty);
        set => SetValue(BindableTextProperty, value);
    }

    public int CharactersRemainingCount
    {
        get => (int)GetValue(CharactersRemainingCountProperty);
        set => SetValue(CharactersRemainingCountProperty, value);
    }
}
