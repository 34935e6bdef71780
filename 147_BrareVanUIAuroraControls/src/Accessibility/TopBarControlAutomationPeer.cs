/*
 * Makes a top bar control report itself to automation clients as a title bar; all other peer
 * behaviour comes from the base.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace BrareVan.UI.Aurora.Controls.Accessibility;

internal class TopBarControlAutomationPeer : FrameworkElementAutomationPeer
{
    public TopBarControlAutomationPeer(Control owner)
        : base(owner)
    {
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.TitleBar;
    }
}
