/*
 * Gives a status indicator a fallback automation id. An id set on the owner is used as is.
 * Otherwise the id is built from the nearest visual ancestor that has one, plus a fixed suffix, or
 * from the suffix alone.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;
using BrareVan.UI.Aurora.Controls.Controls.Visuals;

namespace BrareVan.UI.Aurora.Controls.Accessibility;

internal sealed class StatusIndicatorAutomationPeer : GenericAutomationPeer
{
    private const string AutomationIdPostfix = "StatusIndicator";

    public StatusIndicatorAutomationPeer(StatusIndicator owner)
        : base(owner)
    {
    }

    protected override string GetAutomationIdCore()
    {
        var ownerAutomationId = AutomationProperties.GetAutomationId(Owner);
        if (!string.IsNullOrEmpty(ownerAutomationId))
        {
            return base.GetAutomationIdCore();
        }

        // The walk stops at the first ancestor with a non-empty id. Example: "SaveButton" gives
        // "SaveButtonStatusIndicator".
        for (DependencyObject parent = VisualTreeHelper.GetParent(Owner); parent != null; parent = VisualTreeHelper.GetParent(parent))
        {
            var parentAutomationId = AutomationProperties.GetAutomationId(parent);
            if (!string.IsNullOrEmpty(parentAutomationId))
            {
                return parentAutomationId + AutomationIdPostfix;
            }
        }

        return AutomationIdPostfix;
    }
}
