/*
 * Totals the sizes of all file leaves under a collection of transfer items and formats the sum as
 * a size string in KB. Only the first binding value is read, but exactly two must be bound.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using BrareVan.MelranexDrop.Utilities;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;
using BrareVan.UI.Localization.Extensions;
using BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Converters;

internal class TransfersToFilesSizeConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values.Length != 2 || values[0] is not IEnumerable<object> collection)
        {
            return DependencyProperty.UnsetValue;
        }

        // Walks each item down to its leaves and keeps only files. Duplicates are dropped before
        // summing, so a leaf reached from two items counts once.
        var totalSize = collection
            .OfType<TransferableItemModel>()
            .SelectMany(x => x.GetLeafsOf(item => item.Children))
            .Where(x => x.ItemType == ItemType.File)
            .Distinct()
            .Sum(x => x.Size);

        return ByteCountToFileSizeConverter.FormatFileSize(totalSize, SizeType.KB);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
