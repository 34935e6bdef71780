/*
 * Automation peer that replaces each child TextBlock peer with a plain text peer for the same
 * TextBlock, reporting the Text control type and the TextBlock class name. Other child peers are
 * kept unchanged.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views.Controls;

internal class TextBlockControlAutomationPeer : FrameworkElementAutomationPeer
{
    public TextBlockControlAutomationPeer(Control owner)
        : base(owner)
    {
    }

    protected override List<AutomationPeer> GetChildrenCore() => WrapChildren(base.GetChildrenCore());

    /// <summary>
    /// Static and protected so derived peers can wrap their own child lists; a null list becomes an
    /// empty list, otherwise the list is changed in place and returned.
    /// </summary>
    protected static List<AutomationPeer> WrapChildren(List<AutomationPeer> children)
    {
        if (children == null)
        {
            return new List<AutomationPeer>();
        }

        for (var index = 0; index < children.Count; index++)
        {
            // Only TextBlockAutomationPeer entries are swapped, and the owner cast holds because
            // that peer's owner is a TextBlock.
            if (children[index] is TextBlockAutomationPeer textBlockPeer)
            {
                children[index] = new InteractiveTextBlockAutomationPeer((TextBlock)textBlockPeer.Owner);
            }
        }
        return children;
    }

    private class InteractiveTextBlockAutomationPeer : FrameworkElementAutomationPeer
    {
        public InteractiveTextBlockAutomationPeer(TextBlock owner)
            : base(owner)
        {
        }

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Text;

        protected override string GetClassNameCore() => nameof(TextBlock);
    }
}
