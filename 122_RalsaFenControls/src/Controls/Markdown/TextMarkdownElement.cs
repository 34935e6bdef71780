namespace RalsaFen.Controls.Controls.Markdown;

/// <summary>
/// Simple line of text.
/// </summary>
public class TextMarkdownElement : MarkdownElement
{
    /// <summary>
    /// Holds a whole line that carries no recognised mark.
    /// </summary>
    public TextMarkdownElement(string text)
        : base(text)
    {
    }
}
