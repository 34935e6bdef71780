using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;

namespace RalsaFen.Controls.Controls
{
    /// <summary>
    /// Provides generic automation support for UI elements by exposing child elements as automation peers.
    /// </summary>
    public class GenericAutomationPeer : UIElementAutomationPeer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericAutomationPeer"/> class.
        /// </summary>
        /// <param name="owner">The UI element that owns this automation peer.</param>
        public GenericAutomationPeer(UIElement owner) : base(owner)
        {
        }

        /// <summary>
        /// Gets the collection of child automation peers for this UI element.
        /// </summary>
        /// <returns>A list of child automation peers.</returns>
        protected override List<AutomationPeer> GetChildrenCore()
        {
            List<AutomationPeer> children = base.GetChildrenCore();

            // Guarantees the override never returns null. When the base list is null, the caller
            // receives an empty list instead.
            if (children == null)
            {
                children = new List<AutomationPeer>(0);
            }

            return children;
        }

        /// <summary>
        /// Recursively retrieves child automation peers for a given UI element.
        /// </summary>
        /// <param name="element">The UI element to retrieve child peers from.</param>
        /// <returns>A list of child automation peers.</returns>
        private IList<AutomationPeer> GetChildPeers(UIElement element)
        {
            List<AutomationPeer> childrens = new List<AutomationPeer>();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                // Only UIElement children are examined. Any other visual child is skipped together
                // with its whole subtree.
                if (VisualTreeHelper.GetChild(element, i) is UIElement child)
                {
                    // A null peer means this child has no automation peer of its own.
                    AutomationPeer nestedPeer = CreatePeerForElement(child);
                    if (nestedPeer != null)
                    {
                        childrens.Add(nestedPeer);
                    }
                    else
                    {
                        // Descending into a peerless child keeps its descendants reachable by
                        // assistive tools instead of losing the entire branch. Recursion depth
                        // follows the visual tree's depth.
                        childrens.AddRange(GetChildPeers(child));
                    }
                }
            }

            return childrens;
        }
    }
}
