/*
 * Window automation peer that reports as its localized control type whatever the extended
 * automation helper returns for the owner window, with the standard WPF name passed as the
 * fallback.
 */
using System.Windows;
using System.Windows.Automation.Peers;

namespace RalsaFen.Controls.Controls.Window.Accessability
{
    public class WindowAutomationPeer : System.Windows.Automation.Peers.WindowAutomationPeer
    {
        public WindowAutomationPeer(System.Windows.Window owner) : base(owner)
        {
        }

        protected override string GetLocalizedControlTypeCore()
        {
            return Accessibility.ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, base.GetLocalizedControlTypeCore());
        }
    }
}
