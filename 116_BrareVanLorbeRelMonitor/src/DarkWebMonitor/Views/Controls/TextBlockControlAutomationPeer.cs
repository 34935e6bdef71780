/*
 * Automation peer for a control whose child peers include text blocks. It swaps each
 * TextBlockAutomationPeer child for a private peer on the same TextBlock, which reports the Text
 * control type and the class name TextBlock. WrapChildren is protected and static so derived peers
 * can reuse it. It turns a null child list into an empty one and changes other lists in place.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Views.Controls;

/// <summary>
/// Automation peer that replaces each exposed <see cref="TextBlockAutomationPeer"/> child
/// with a wrapper peer for the same text block.
/// </summary>
internal class TextBlockControlAutomationPeer : FrameworkElementAutomationPeer
{
    public TextBlockControlAutomationPeer(Control owner)
        : base(owner)
    {
    }

    protected override System.Collections.Generic.List<AutomationPeer> GetChildrenCore()
    {
        // The base peer supplies the children; only the text-block entries are swapped.
        return WrapChildren(base.GetChildrenCore());
    }

    protected static System.Collections.Generic.List<AutomationPeer> WrapChildren(
        System.Collections.Generic.List<AutomationPeer>? children
    )
    {
        if (children is null)
        {
            // An empty list rather than null is returned, so callers never receive null from
            // GetChildrenCore.
            return new System.Collections.Generic.List<AutomationPeer>();
        }

        for (int i = 0; i < children.Count; i++)
        {
            if (children[i] is TextBlockAutomationPeer textBlockAutomationPeer)
            {
                // The replacement keeps the same index, so child order stays the same. The cast
                // holds because a TextBlockAutomationPeer's owner is a TextBlock.
                children[i] = new InteractiveTextBlockAutomationPeer(
                    (TextBlock)textBlockAutomationPeer.Owner
                );
            }
        }

        return children;
    }

    /// <summary>
    /// Reports the text block as a <see cref="AutomationControlType.Text"/> control.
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
            // Reports the literal class name "TextBlock".
            return nameof(TextBlock);
        }
    }
}
