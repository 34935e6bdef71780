/*
 * Adapts the list-box-item peer for popover menu items. It routes the name and localized type
 * through the composition helpers shared with GenericAutomationPeer, and reports a Custom control
 * type when a custom type name is set.
 */
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Accessibility;

public class PopoverMenuItemAutomationPeer : ListBoxItemWrapperAutomationPeer
{
    public PopoverMenuItemAutomationPeer(ListBoxItem owner)
        : base(owner)
    {
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        // Only a null custom name keeps the base type; any non-null value, even an empty one,
        // switches the item to Custom.
        return ExtendedAutomationProperties.GetCustomLocalizedTypeName(Owner) != null
            ? AutomationControlType.Custom
            : base.GetAutomationControlTypeCore();
    }

    protected override string GetNameCore()
    {
        // The base peer's name is handed to the same ComposeName helper that CardAutomationPeer
        // uses.
        return GenericAutomationPeer.ComposeName(Owner, base.GetNameCore());
    }

    protected override string GetLocalizedControlTypeCore()
    {
        return GenericAutomationPeer.ComposeLocalizedControlType(Owner, base.GetLocalizedControlTypeCore());
    }
}
