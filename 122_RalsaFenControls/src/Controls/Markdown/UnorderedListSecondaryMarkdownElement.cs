namespace RalsaFen.Controls.Controls.Markdown;

/// <summary>
/// Secondary list elements indicator.
/// </summary>
public class UnorderedListSecondaryMarkdownElement : MarkdownElement
{
    /// <summary>
    /// Holds a line that began with "- "; placed in a separate list when the secondary style
    /// differs.
    /// </summary>
    public UnorderedListSecondaryMarkdownElement(string text)
        : base(text)
    {
    }
}
