/*
 * Automation peer for Icon. It takes its localized type name from
 * ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback, passing the base type name
 * as the fallback, and it exposes an empty child list, so the icon appears as a single leaf
 * element.
 */
namespace RalsaFen.Controls.Controls.Icons.Accessibility
{
    using System.Collections.Generic;
    using System.Windows.Automation.Peers;
    using RalsaFen.Controls.Controls.Icons;
    using RalsaFen.Controls.Controls.Accessibility;

    internal class IconAutomationPeer : UIElementAutomationPeer
    {
        public IconAutomationPeer(Icon icon) : base(icon)
        {
        }

        protected override string GetLocalizedControlTypeCore()
        {
            return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(
                this.Owner,
                base.GetLocalizedControlTypeCore());
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            return new List<AutomationPeer>();
        }
    }
}
