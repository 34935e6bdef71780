/*
 * A token that DynamicTextBlock renders as a run styled with PlainTextStyle.
 */
namespace RalsaFen.Controls.Controls.DynamicContent
{
    public class PlainTextToken : TextToken
    {
    }
}
