/*
 * Automation peer for the searchable combo box. It always reports the box as required for a form
 * and hides the Scroll pattern. It adds extra child peers from the owner to the base children and
 * uses the custom localized type name when one is set.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Lists.Accessibility
{
    public class SearchableComboBoxAutomationPeer : ComboBoxAutomationPeer
    {
        public SearchableComboBoxAutomationPeer(SearchableComboBox owner)
            : base(owner)
        {
        }

        protected override bool IsRequiredForFormCore() => true;

        public override object GetPattern(PatternInterface pattern)
        {
            // Returning null for Scroll hides that pattern from automation clients. Every other
            // pattern comes from the base class.
            return pattern == PatternInterface.Scroll ? null : base.GetPattern(pattern);
        }

        /// <inheritdoc />
        protected override string GetLocalizedControlTypeCore()
        {
            return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, base.GetLocalizedControlTypeCore());
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            var children = base.GetChildrenCore();
            // When the base returns null, the extra peers are not added, and the method returns an
            // empty list instead of null.
            children?.AddRange(GenericAutomationPeer.GetChildPeers(Owner));

            children ??= new List<AutomationPeer>(0);

            return children;
        }
    }
}
