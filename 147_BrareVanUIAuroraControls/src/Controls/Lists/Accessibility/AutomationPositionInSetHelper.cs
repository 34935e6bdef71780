/*
 * Stamps each generated item container with its 1-based position and the total item count as
 * automation set info, so assistive tools can announce, for example, item 2 of 5.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrareVan.UI.Aurora.Controls.Controls.Lists.Accessibility;

internal static class AutomationPositionInSetHelper
{
    internal static void UpdatePositionInSetProperties(this ItemsControl itemsControl)
    {
        // Returns without any change until generation has finished; callers run it again on each
        // generator status change.
        if (itemsControl.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
        {
            return;
        }

        var itemsCount = itemsControl.Items.Count;
        for (var i = 0; i < itemsCount; i++)
        {
            if (itemsControl.ItemContainerGenerator.ContainerFromIndex(i) is UIElement child)
            {
                AutomationProperties.SetSizeOfSet(child, itemsCount);
                AutomationProperties.SetPositionInSet(child, i + 1);
            }
        }
    }
}
