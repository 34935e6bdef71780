/*
 * A FlowDocument whose blocks are rebuilt whenever MarkdownText changes. The change callback
 * parses the text with a shared static parser, then converts the elements into blocks using the
 * four style properties. Finally it replaces all existing blocks with the result. Styles are read
 * only at that moment, so changing a style later has no effect until the text changes again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace RalsaFen.Controls.Controls.Markdown;

/// <summary>
/// <see cref="FlowDocument"/> that allows creating content form markdown text.
/// Support header, text and list elements.
/// </summary>
public class MarkdownFlowDocumentControl : FlowDocument
{
    /// <summary>
    /// Shared by every instance. Neither the parser nor the converter keeps state between calls.
    /// </summary>
    private static readonly MarkdownParser MarkdownParser;
    private static readonly MarkdownToFlowDocumentBlocksConverter MarkDownToFlowConverter;
    public static readonly DependencyProperty SubHeadingStyleProperty;
    public static readonly DependencyProperty PrimaryListStyleProperty;
    public static readonly DependencyProperty SecondaryListStyleProperty;
    public static readonly DependencyProperty TextStyleProperty;
    public static readonly DependencyProperty MarkdownTextProperty;

    static MarkdownFlowDocumentControl()
    {
        // SubHeadingStyle is what the converter applies to header lines.
        SubHeadingStyleProperty = DependencyProperty.Register(nameof(SubHeadingStyle), typeof(Style), typeof(MarkdownFlowDocumentControl), new PropertyMetadata());
        PrimaryListStyleProperty = DependencyProperty.Register(nameof(PrimaryListStyle), typeof(Style), typeof(MarkdownFlowDocumentControl), new PropertyMetadata());
        SecondaryListStyleProperty = DependencyProperty.Register(nameof(SecondaryListStyle), typeof(Style), typeof(MarkdownFlowDocumentControl), new PropertyMetadata());
        TextStyleProperty = DependencyProperty.Register(nameof(TextStyle), typeof(Style), typeof(MarkdownFlowDocumentControl), new PropertyMetadata());
        // The default is "", and the callback fires only on a change of value, so a document that
        // never sets MarkdownText keeps whatever blocks it already had.
        MarkdownTextProperty = DependencyProperty.Register(nameof(MarkdownText), typeof(string), typeof(MarkdownFlowDocumentControl),
            new PropertyMetadata("", OnMarkdownChanged));

        MarkdownParser = new();
        MarkDownToFlowConverter = new();
    }

    public Style SubHeadingStyle
    {
        get => (Style)GetValue(SubHeadingStyleProperty);
        set => SetValue(SubHeadingStyleProperty, value);
    }

    public Style PrimaryListStyle
    {
        get => (Style)GetValue(PrimaryListStyleProperty);
        set => SetValue(PrimaryListStyleProperty, value);
    }

    public Style SecondaryListStyle
    {
        get => (Style)GetValue(SecondaryListStyleProperty);
        set => SetValue(SecondaryListStyleProperty, value);
    }

    public Style TextStyle
    {
        get => (Style)GetValue(TextStyleProperty);
        set => SetValue(TextStyleProperty, value);
    }

    public string MarkdownText
    {
        get => (string)GetValue(MarkdownTextProperty);
        set => SetValue(MarkdownTextProperty, value);
    }

    private static void OnMarkdownChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
    {
        MarkdownFlowDocumentControl md = (MarkdownFlowDocumentControl)o;
        // A null value is parsed as "", which yields no elements and so leaves the document empty
        // after the clear below.
        IList<MarkdownElement> parsedMarkdown = MarkdownParser.Parse((string)args.NewValue ?? "");
        var flowDocumentBlocks = MarkDownToFlowConverter.Convert(
            parsedMarkdown,
            md.SubHeadingStyle,
            md.PrimaryListStyle,
            md.SecondaryListStyle,
            md.TextStyle);

        // Everything in Blocks is replaced, including blocks added by other means.
        md.Blocks.Clear();
        md.Blocks.AddRange(flowDocumentBlocks);
    }
}
