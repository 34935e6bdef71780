/*
 * Builds the screen-reader name for a Card. An explicit AutomationProperties name wins; otherwise
 * the card's non-blank tagline, heading and subheading are joined, and either result is passed
 * through ComposeName.
 */
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using BrareVan.UI.Aurora.Controls.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Accessibility;

public class CardAutomationPeer : GenericAutomationPeer
{
    public CardAutomationPeer(Card owner)
        : base(owner)
    {
    }

    protected override string GetNameCore()
    {
        var name = AutomationProperties.GetName(Owner);
        return ComposeName(Owner, string.IsNullOrWhiteSpace(name) ? ComposeContentName((Card)Owner) : name);
    }

    private static string ComposeContentName(Card card)
    {
        // Null or blank parts are dropped before joining, so Tagline "New", Heading null and
        // SubHeading "Offer" give "New, Offer", and all-blank parts give an empty string.
        return string.Join(", ", new[]
        {
            card.Tagline, 
            card.Heading, 
            card.SubHeading
        }.Where(text => !string.IsNullOrWhiteSpace(text)));
    }
}
