/*
 * Exposes the ComboBoxToggle to UI Automation as a Button, with its localized control type name
 * taken from ExtendedAutomationProperties.
 */
using System.Windows.Automation.Peers;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Lists.Accessibility
{
    /// <summary>
    /// AutomationPeer for the <see cref="ComboBoxToggle"/> control.
    /// </summary>
    internal class ComboBoxToggleAutomationPeer : FrameworkElementAutomationPeer
    {
        public ComboBoxToggleAutomationPeer(ComboBoxToggle owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The framework's default type name is computed first and passed in as the fallback value.
        /// </summary>
        protected override string GetLocalizedControlTypeCore() =>
            ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, base.GetLocalizedControlTypeCore());

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Button;
    }
}
