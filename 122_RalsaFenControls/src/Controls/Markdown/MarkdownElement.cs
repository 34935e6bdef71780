namespace RalsaFen.Controls.Controls.Markdown;

/// <summary>
/// Base class for text elements extracted from the markdown.
/// </summary>
public abstract class MarkdownElement
{
    /// <summary>
    /// Text is the line after its mark is stripped; leading spaces are trimmed later by the
    /// converter.
    /// </summary>
    protected MarkdownElement(string text)
    {
        Text = text;
    }

    public string Text { get; }
}
