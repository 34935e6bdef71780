/*
 * A token rendered as a hyperlink carrying a link and an analytics key.
 */
namespace RalsaFen.Controls.Controls.DynamicContent
{
    public class HyperlinkTextToken : TextToken
    {
        public required string Link { get; init; }

        public required string AnalyticsKey { get; init; }
    }
}
