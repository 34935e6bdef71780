/*
 * Picks a tab header template by the interfaces the item implements, and falls back to the default
 * template.
 */
using System.Windows;
using System.Windows.Controls;
using RalsaFen.Controls.Helpers;

namespace RalsaFen.Controls.Controls.Tab;

public sealed class TabItemTemplateSelector : DataTemplateSelector
{
    public DataTemplate DefaultTabItemTemplate    { get; set; } = null!;
    public DataTemplate TabHeaderWithIconBadgeTemplate { get; set; } = null!;
    public DataTemplate TabHeaderWithNumberBadgeTemplate { get; set; } = null!;

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Number badges are checked first, so an item that implements both badge interfaces gets
        // the number badge template.
        if (item is ITabItemWithNumberBadge)
        {
            // Each branch passes its template to Guard.ThrowIfArgumentNull before returning it, so
            // the check happens at selection time.
            Guard.ThrowIfArgumentNull(TabHeaderWithNumberBadgeTemplate, nameof(TabHeaderWithNumberBadgeTemplate));
            return TabHeaderWithNumberBadgeTemplate;
        }

        if (item is ITabItemWithBadge)
        {
            Guard.ThrowIfArgumentNull(TabHeaderWithIconBadgeTemplate, nameof(TabHeaderWithIconBadgeTemplate));
            return TabHeaderWithIconBadgeTemplate;
        }

        Guard.ThrowIfArgumentNull(DefaultTabItemTemplate, nameof(DefaultTabItemTemplate));
        return DefaultTabItemTemplate;
    }
}
