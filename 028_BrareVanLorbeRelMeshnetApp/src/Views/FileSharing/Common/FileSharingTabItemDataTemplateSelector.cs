/*
 * Chooses the item template for file-sharing tabs: history view models get HistoryTemplate, and
 * every other item, null included, gets DefaultTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Common;

internal class FileSharingTabItemDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate? DefaultTemplate { get; set; }

    public DataTemplate? HistoryTemplate { get; set; }

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // Either template may be unset, and then null is returned.
        return item is FileSharingHistoryViewModel
            ? HistoryTemplate
            : DefaultTemplate;
    }
}
