/*
 * Wraps a UIElement in an automation peer whose narrated type name can be overridden, and offers a
 * helper that gathers peers from the visual tree.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;

namespace RalsaFen.Controls.Controls.Accessibility;

public class GenericAutomationPeer : UIElementAutomationPeer
{
    public GenericAutomationPeer(UIElement owner) : base(owner)
    {
    }

    protected override List<AutomationPeer> GetChildrenCore()
    {
        var items = base.GetChildrenCore();
        // Null from the base becomes an empty list.
        items ??= new List<AutomationPeer>(0);
        return items;
    }

    protected override string GetLocalizedControlTypeCore()
    {
        // A set CustomLocalizedTypeName wins; otherwise the base type name is used, or an empty
        // string when that is null.
        return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, base.GetLocalizedControlTypeCore() ?? String.Empty);
    }

    public static IList<AutomationPeer> GetChildPeers(UIElement element)
    {
        var items = new List<AutomationPeer>();
        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
        {
            if (VisualTreeHelper.GetChild(element, i) is not UIElement child)
            {
                continue;
            }

            var childPeer = CreatePeerForElement(child);
            if (childPeer != null)
            {
                items.Add(childPeer);
            }
            else
            {
                // A child with no peer of its own is looked through, so its descendants' peers
                // join this level of the list.
                items.AddRange(GetChildPeers(child));
            }
        }

        return items;
    }
}
