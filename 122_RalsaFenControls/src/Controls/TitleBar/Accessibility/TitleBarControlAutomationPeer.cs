/*
 * Automation peer that reports the title bar control to UI Automation clients as a title bar.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using RalsaFen.Controls.Controls.Accessibility;
using RalsaFen.Controls.Controls.Buttons;

namespace RalsaFen.Controls.Controls.TitleBar.Accessibility;

class TitleBarControlAutomationPeer : FrameworkElementAutomationPeer
{
    public TitleBarControlAutomationPeer(System.Windows.Controls.Control owner) : base(owner)
    {
    }

    /// <summary>
    /// All other peer behaviour comes from FrameworkElementAutomationPeer.
    /// </summary>
    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.TitleBar;
    }
}
