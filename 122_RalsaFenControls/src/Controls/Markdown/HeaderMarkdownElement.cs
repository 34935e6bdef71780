/*
 * Tags a line parsed as a header so the converter gives it the header style.
 */
namespace RalsaFen.Controls.Controls.Markdown;

/// <summary>
/// Markdown header.
/// </summary>
public class HeaderMarkdownElement : MarkdownElement
{
    public HeaderMarkdownElement(string text)
        : base(text)
    {
    }
}
