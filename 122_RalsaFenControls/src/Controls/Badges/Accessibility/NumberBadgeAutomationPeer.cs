using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Badges.Accessibility;

internal class NumberBadgeAutomationPeer : FrameworkElementAutomationPeer
{
    /// <summary>
    /// Peer for a NumberBadge; it reports no control type, and its name includes the count.
    /// </summary>
    public NumberBadgeAutomationPeer(NumberBadge owner) : base(owner)
    {
    }

    protected override string GetLocalizedControlTypeCore()
    {
        // Not applicable - Badges are not meant to be focused or have any function.
        // There would be no point as they are in many places with no meaning
        // such as the items in a NavigationbarMenu - shortcut buttons representing
        // collapsed content would not be useful to Access.
        return string.Empty;
    }

    /// <summary>
    /// Falls back to the plain name when the owner is not a NumberBadge or the template has no text
    /// part yet.
    /// </summary>
    protected override string? GetNameCore()
    {
        if (this.Owner is not NumberBadge badge)
        {
            return base.GetNameCore();
        }

        if (badge.Template.FindName(NumberBadge.ContentHostName, badge) is not TextBlock { } textBlock)
        {
            return base.GetNameCore();
        }

        // Uses the rendered text rather than Number, so any formatting in the template is what
        // gets read; Number only selects the singular or plural wording, e.g. 1 gives "New item"
        // and 3 gives "New items".
        return $"{base.GetNameCore()}, {textBlock.Text} {(badge.Number == 1 ? "New item" : "New items")}";
    }
}
