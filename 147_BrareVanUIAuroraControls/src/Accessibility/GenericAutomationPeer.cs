/*
 * Lets attached ExtendedAutomationProperties change what screen readers hear for an element. When
 * the custom type position is BeforeName, the custom type name is put in front of the accessible
 * name and the localized control type becomes empty. In any other position, the name passes
 * through unchanged and the control type comes from the custom type name, with the base value as
 * fallback. GetChildPeers walks the visual tree to collect peers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Accessibility;

public class GenericAutomationPeer(UIElement owner) : UIElementAutomationPeer(owner)
{
    protected override List<AutomationPeer> GetChildrenCore()
    {
        var childrenFromBase = base.GetChildrenCore();
        // The base list already holds the peers of visual descendants; it may be null, and is
        // then replaced by an empty list so callers always receive a list.
        childrenFromBase ??= new List<AutomationPeer>(capacity: 0);

        return childrenFromBase;
    }

    protected override string? GetNameCore()
    {
        return ComposeName(Owner, base.GetNameCore());
    }

    protected override string? GetLocalizedControlTypeCore()
    {
        return ComposeLocalizedControlType(Owner, base.GetLocalizedControlTypeCore());
    }

    internal static string? ComposeName(UIElement owner, string? fallbackName)
    {
        var position = ExtendedAutomationProperties.GetCustomLocalizedTypePosition(owner);
        if (position != NarratedTypePosition.BeforeName)
        {
            return fallbackName;
        }

        // Example: type "Search Box" and name "Query" give "Search Box, Query". A null name leaves
        // "Search Box, ".
        return ExtendedAutomationProperties.GetCustomLocalizedTypeName(owner) + ", " + fallbackName;
    }

    internal static string? ComposeLocalizedControlType(UIElement owner, string? fallbackLocalizedControlType)
    {
        var position = ExtendedAutomationProperties.GetCustomLocalizedTypePosition(owner);
        if (position != NarratedTypePosition.BeforeName)
        {
            return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(
                owner,
                fallbackLocalizedControlType ?? string.Empty);
        }

        // The type already sits at the front of the name, so it is returned empty here to keep it
        // from being narrated twice.
        return string.Empty;
    }

    /// <summary>
    /// A child with no peer is replaced by the peers of its own descendants, found recursively.
    /// Children that are not UIElements are skipped together with their subtrees.
    /// </summary>
    public static IList<AutomationPeer> GetChildPeers(UIElement element)
    {
        var peers = new List<AutomationPeer>();
        var childrenCount = VisualTreeHelper.GetChildrenCount(element);
        for (var childIndex = 0; childIndex < childrenCount; childIndex++)
        {
            var child = VisualTreeHelper.GetChild(element, childIndex);
            if (child is not UIElement uiElement)
            {
                continue;
            }

            var peerForChild = CreatePeerForElement(uiElement);
            if (peerForChild is not null)
            {
                peers.Add(peerForChild);
            }
            else
            {
                peers.AddRange(GetChildPeers(uiElement));
            }
        }

        return peers;
    }
}
