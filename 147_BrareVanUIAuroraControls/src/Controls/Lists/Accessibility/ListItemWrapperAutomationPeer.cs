/*
 * Automation peer for list items. It reports the Custom control type whenever a custom localized
 * type name is attached, and composes name and localized type through shared helpers. When the
 * item itself has no local position-in-set or size-of-set, it borrows them from the nearest
 * TreeViewItem above it in the visual tree.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using BrareVan.UI.Aurora.Controls.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Controls.Lists.Accessibility;

public class ListItemWrapperAutomationPeer : ListBoxItemWrapperAutomationPeer
{
    public ListItemWrapperAutomationPeer(ListBoxItem owner)
        : base(owner)
    {
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        if (ExtendedAutomationProperties.GetCustomLocalizedTypeName(Owner) != null)
        {
            return AutomationControlType.Custom;
        }

        return base.GetAutomationControlTypeCore();
    }

    protected override int GetPositionInSetCore()
    {
        return GetContainerTreeViewItemSetInfo(AutomationProperties.PositionInSetProperty) ?? base.GetPositionInSetCore();
    }

    protected override int GetSizeOfSetCore()
    {
        return GetContainerTreeViewItemSetInfo(AutomationProperties.SizeOfSetProperty) ?? base.GetSizeOfSetCore();
    }

    protected override string? GetNameCore()
    {
        return GenericAutomationPeer.ComposeName(Owner, base.GetNameCore());
    }

    protected override string GetLocalizedControlTypeCore()
    {
        return GenericAutomationPeer.ComposeLocalizedControlType(Owner, base.GetLocalizedControlTypeCore());
    }

    /// <summary>
    /// Returns null, so the base calculation is used, when the item sets the property locally or no
    /// TreeViewItem ancestor supplies a positive value. The walk stops at the first TreeViewItem
    /// found, even if that ancestor's value is unusable.
    /// </summary>
    private int? GetContainerTreeViewItemSetInfo(DependencyProperty property)
    {
        if (Owner.ReadLocalValue(property) != DependencyProperty.UnsetValue)
        {
            return null;
        }

        for (var parent = VisualTreeHelper.GetParent(Owner); parent != null; parent = VisualTreeHelper.GetParent(parent))
        {
            if (parent is System.Windows.Controls.TreeViewItem)
            {
                var value = (int)parent.GetValue(property);
                // Zero or less is treated as no set info assigned, so the base value applies
                // instead.
                if (value <= 0)
                {
                    return null;
                }

                return value;
            }
        }

        return null;
    }
}
