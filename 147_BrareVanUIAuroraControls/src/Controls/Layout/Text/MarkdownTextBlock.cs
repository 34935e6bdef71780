using System.Windows.Documents;
using BrareVan.UI.Aurora.Controls.Controls.Buttons;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

/// <summary>
/// Represents a TextBlock that renders simple Markdown with bold, italic and link formatting.
/// </summary>
public class MarkdownTextBlock : TextBlock
{
    /// <summary>Identifies the <see cref="TextProperty"/> dependency property.</summary>
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(
            nameof(Text),
            typeof(string),
            typeof(MarkdownTextBlock),
            new FrameworkPropertyMetadata(string.Empty, OnTextChanged));

    /// <summary>Identifies the <see cref="BoldStyleProperty"/> dependency property.</summary>
    public static readonly DependencyProperty BoldStyleProperty =
        DependencyProperty.Register(
            nameof(BoldStyle),
            typeof(Style),
            typeof(MarkdownTextBlock),
            new PropertyMetadata(default(Style), OnInlineStyleChanged));

    /// <summary>Identifies the <see cref="ItalicStyleProperty"/> dependency property.</summary>
    public static readonly DependencyProperty ItalicStyleProperty =
        DependencyProperty.Register(
            nameof(ItalicStyle),
            typeof(Style),
            typeof(MarkdownTextBlock),
            new PropertyMetadata(default(Style), OnInlineStyleChanged));

    /// <summary>Identifies the <see cref="LinkStyleProperty"/> dependency property.</summary>
    public static readonly DependencyProperty LinkStyleProperty =
        DependencyProperty.Register(
            nameof(LinkStyle),
            typeof(Style),
            typeof(MarkdownTextBlock),
            new PropertyMetadata(default(Style), OnInlineStyleChanged));

    static MarkdownTextBlock()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MarkdownTextBlock), new FrameworkPropertyMetadata(typeof(MarkdownTextBlock)));
    }

    /// <summary>
    /// Gets or sets markdown source text. Supports token formats: bold, italic and links.
    /// </summary>
    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Gets or sets the style applied to inline bold segments. When null, <see cref="FontWeights.Bold"/> is used.
    /// </summary>
    public Style? BoldStyle
    {
        get => (Style?)GetValue(BoldStyleProperty);
        set => SetValue(BoldStyleProperty, value);
    }

    /// <summary>
    /// Gets or sets the style applied to inline italic segments. When null, <see cref="FontStyles.Italic"/> is used.
    /// </summary>
    public Style? ItalicStyle
    {
        get => (Style?)GetValue(ItalicStyleProperty);
        set => SetValue(ItalicStyleProperty, value);
    }

    /// <summary>
    /// Gets or sets the style applied to link text.
    /// </summary>
    public Style? LinkStyle
    {
        get => (Style?)GetValue(LinkStyleProperty);
        set => SetValue(LinkStyleProperty, value);
    }

    /// <summary>
    /// Each rebuild recreates every inline. Clearing first keeps old runs from duplicating.
    /// </summary>
    private void RebuildInlines()
    {
        Inlines.Clear();
        // A null Text is parsed as an empty string.
        var tokens = TextToken.FromMd(this.Text ?? string.Empty);
        FillInlines(tokens);
    }

    private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((MarkdownTextBlock)d).RebuildInlines();
    }

    /// <summary>
    /// Styles are applied when inlines are created, so a style change requires a full rebuild.
    /// </summary>
    private static void OnInlineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((MarkdownTextBlock)d).RebuildInlines();
    }

    private void FillInlines(IEnumerable<TextToken> textTokens)
    {
        foreach (var token in textTokens)
        {
            if (token is BoldToken)
            {
                var run = new Run { Text = token.Text };
                // A supplied style replaces the default bold weight entirely, so the style must
                // set the weight itself.
                if (BoldStyle != null)
                {
                    run.Style = BoldStyle;
                }
                else
                {
                    run.FontWeight = FontWeights.Bold;
                }

                Inlines.Add(run);
            }
            else if (token is ItalicToken)
            {
                var run = new Run { Text = token.Text };
                // A supplied style likewise replaces the default italic font style.
                if (ItalicStyle != null)
                {
                    run.Style = ItalicStyle;
                }
                else
                {
                    run.FontStyle = FontStyles.Italic;
                }

                Inlines.Add(run);
            }
            else if (token is LinkToken linkToken)
            {
                var link = new BrareVan.UI.Aurora.Controls.Controls.Buttons.LinkButton { Text = linkToken.Text };

                if (LinkStyle != null)
                {
                    link.Style = LinkStyle;
                }

                Inlines.Add(link);
                // The token becomes the link's DataContext, so bindings in LinkStyle can read Link
                // and AnalyticsKey.
                link.DataContext = linkToken;
            }
            else
            {
                // Any other token is added as an unstyled run.
                Inlines.Add(new Run { Text = token.Text });
            }
        }
    }
}
