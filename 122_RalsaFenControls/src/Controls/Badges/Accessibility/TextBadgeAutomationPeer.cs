using System.Windows.Automation.Peers;

namespace RalsaFen.Controls.Controls.Badges.Accessibility;

/// <summary>
/// Peer for a TextBadge that appends the badge text to its name and reports no control type.
/// </summary>
internal class TextBadgeAutomationPeer : FrameworkElementAutomationPeer
{
    public TextBadgeAutomationPeer(TextBadge owner) : base(owner)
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

    protected override string? GetNameCore()
    {
        if (Owner is TextBadge badge)
        {
            // Joined with a comma and no space; a null Text leaves the name ending in a trailing
            // comma.
            return base.GetNameCore() + ',' + badge.Text;
        }

        return base.GetNameCore();
    }
}
