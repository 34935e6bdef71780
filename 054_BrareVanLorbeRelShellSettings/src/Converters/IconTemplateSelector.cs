/*
 * Chooses a data template by the icon enum type of the item. Aurora IconTypes values get
 * AuroraDataTemplate and RalsaFen IconTypes values get NuiDataTemplate. Null items, other types,
 * or a matching template left unset fall back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using NuiIconTypes = RalsaFen.Controls.Controls.Icons.IconTypes;

namespace BrareVan.LorbeRel.Shell.Settings.Converters;

internal class IconTemplateSelector : DataTemplateSelector
{
    public DataTemplate? NuiDataTemplate { get; set; }

    public DataTemplate? AuroraDataTemplate { get; set; }

    public override DataTemplate SelectTemplate(object? item, DependencyObject container)
    {
        if (item is null)
        {
            return base.SelectTemplate(item, container);
        }

        if (AuroraDataTemplate is not null && item is IconTypes)
        {
            return AuroraDataTemplate;
        }

        if (NuiDataTemplate is not null && item is NuiIconTypes)
        {
            return NuiDataTemplate;
        }

        return base.SelectTemplate(item, container);
    }
}
