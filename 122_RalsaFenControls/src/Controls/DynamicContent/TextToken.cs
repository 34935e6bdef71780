/*
 * Base token: required, init-only text with start and end indexes.
 */
namespace RalsaFen.Controls.Controls.DynamicContent
{
    public class TextToken
    {
        public required int StartIndex { get; init; }

        public required int EndIndex { get; init; }

        public required string Text { get; init; }
    }
}
