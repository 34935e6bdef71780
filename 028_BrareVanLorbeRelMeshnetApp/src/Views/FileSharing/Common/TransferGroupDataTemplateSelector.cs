/*
 * Picks the data template for grouped transfer lists: the incoming group gets IncomingTemplate,
 * and every other group or item gets DefaultTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Helpers;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;
using BrareVan.LorbeRel.Meshnet.App.Collections;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Common;

internal class TransferGroupDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate? DefaultTemplate { get; set; }

    public DataTemplate? IncomingTemplate { get; set; }

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // A group with a null Key fails the nested pattern, so it gets DefaultTemplate.
        return item is IReadOnlyObservableGroup<ITransferGroup, TransferableItemModel> { Key.Type: TransferGroupType.Incoming }
            ? IncomingTemplate
            : DefaultTemplate;
    }
}
