/*
 * Automation peer for a control that replaces each plain TextBlock child peer with one reporting
 * the Text control type and the TextBlock class name. Accessibility clients then see those
 * children as text elements beneath the control.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views.Controls;

internal class TextBlockControlAutomationPeer : FrameworkElementAutomationPeer
{
    public TextBlockControlAutomationPeer(Control owner)
        : base(owner)
    {
    }

    protected override List<AutomationPeer> GetChildrenCore()
    {
        return WrapChildren(base.GetChildrenCore());
    }

    /// <summary>
    /// A null child list becomes a new empty list. Otherwise the list is changed in place and the
    /// same instance is returned, with non-TextBlock peers left untouched.
    /// </summary>
    protected static List<AutomationPeer> WrapChildren(List<AutomationPeer>? children)
    {
        if (children is null)
        {
            return [];
        }

        for (int i = 0; i < children.Count; i++)
        {
            if (children[i] is TextBlockAutomationPeer textBlockAutomationPeer)
            {
                // The cast holds because a TextBlockAutomationPeer's owner is a TextBlock.
                children[i] = new InteractiveTextBlockAutomationPeer((TextBlock)textBlockAutomationPeer.Owner);
            }
        }

        return children;
    }

    /// <summary>
    /// Replacement peer for a TextBlock child that keeps its owner but fixes the control type and
    /// class name reported to automation clients.
    /// </summary>
    private class InteractiveTextBlockAutomationPeer : FrameworkElementAutomationPeer
    {
        public InteractiveTextBlockAutomationPeer(TextBlock owner)
            : base(owner)
        {
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Text;
        }

        protected override string GetClassNameCore()
        {
            return nameof(TextBlock);
        }
    }
}
