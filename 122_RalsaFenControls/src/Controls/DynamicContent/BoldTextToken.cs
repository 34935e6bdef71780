/*
 * A token that DynamicTextBlock renders as a run styled with BoldRunStyle.
 */
namespace RalsaFen.Controls.Controls.DynamicContent
{
    public class BoldTextToken : TextToken
    {
    }
}
