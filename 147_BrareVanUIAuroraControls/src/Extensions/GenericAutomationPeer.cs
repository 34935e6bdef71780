/*
 * Automation peer for any UIElement that lets attached extended automation properties change what
 * a screen reader hears. With type position BeforeName, the custom type name is prefixed to the
 * accessible name and the control type is reported empty. Otherwise the name is unchanged and the
 * control type comes from the custom property, with the base type as fallback.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;

namespace BrareVan.UI.Aurora.Controls.Extensions;

public class GenericAutomationPeer : UIElementAutomationPeer
{
    public GenericAutomationPeer(UIElement owner) : base(owner)
    {
    }

    protected override List<AutomationPeer> GetChildrenCore()
    {
        List<AutomationPeer>? children = base.GetChildrenCore();
        // The base list already holds the peers of visual descendants; when it is null, an empty
        // list is returned.
        return children ?? new List<AutomationPeer>(0);
    }

    protected override string GetNameCore()
    {
        if (ExtendedAutomationProperties.GetCustomLocalizedTypePosition(base.Owner) != NarratedTypePosition.BeforeName)
        {
            return base.GetNameCore();
        }

        // For example, type name "Tab" and name "Home" give "Tab, Home";
        // GetLocalizedControlTypeCore then returns empty so the type is not read twice.
        return ExtendedAutomationProperties.GetCustomLocalizedTypeName(base.Owner) + ", " + base.GetNameCore();
    }

    protected override string GetLocalizedControlTypeCore()
    {
        if (ExtendedAutomationProperties.GetCustomLocalizedTypePosition(base.Owner) != NarratedTypePosition.BeforeName)
        {
            // A null base control type becomes an empty string before it is passed as the
            // fallback.
            return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(base.Owner, base.GetLocalizedControlTypeCore() ?? string.Empty);
        }

        return string.Empty;
    }

    public static IList<AutomationPeer> GetChildPeers(UIElement element)
    {
        List<AutomationPeer> peers = new();
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
        {
            // Visual children that are not UIElements are skipped along with their whole subtree.
            if (VisualTreeHelper.GetChild(element, i) is not UIElement child)
            {
                continue;
            }

            AutomationPeer? peer = CreatePeerForElement(child);
            if (peer is null)
            {
                // An element without a peer contributes its descendants' peers instead, found
                // recursively, so the list stays flat.
                peers.AddRange(GetChildPeers(child));
                continue;
            }

            peers.Add(peer);
        }

        return peers;
    }
}
