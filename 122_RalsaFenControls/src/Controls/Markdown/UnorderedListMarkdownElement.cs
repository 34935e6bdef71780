namespace RalsaFen.Controls.Controls.Markdown;

/// <summary>
/// Element of the unordered list.
/// </summary>
public class UnorderedListMarkdownElement : MarkdownElement
{
    /// <summary>
    /// Holds a line that began with "* ".
    /// </summary>
    public UnorderedListMarkdownElement(string text)
        : base(text)
    {
    }
}
