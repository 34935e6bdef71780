/*
 * Picks the container style for grouped transfer lists so the incoming group can be styled apart
 * from the rest, using the same test as TransferGroupDataTemplateSelector.
 */
using System.Windows;
using System.Windows.Controls;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Helpers;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;
using BrareVan.LorbeRel.Meshnet.App.Collections;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Common;

internal class TransferGroupContainerStyleSelector : StyleSelector
{
    public Style? DefaultStyle { get; set; }

    public Style? IncomingStyle { get; set; }

    public override Style? SelectStyle(object item, DependencyObject container)
    {
        // Only a group whose key has Type Incoming matches; a null key or any other item falls
        // back to DefaultStyle.
        return item is IReadOnlyObservableGroup<ITransferGroup, TransferableItemModel> { Key.Type: TransferGroupType.Incoming }
            ? IncomingStyle
            : DefaultStyle;
    }
}
