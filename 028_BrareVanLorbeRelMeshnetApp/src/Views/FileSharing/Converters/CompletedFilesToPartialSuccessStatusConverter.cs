using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.Utilities;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Converters;

internal class CompletedFilesToPartialSuccessStatusConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return DependencyProperty.UnsetValue;
        }

        // The cast throws if a non-null value is not a TransferableItemModel.
        var root = (TransferableItemModel)value;

        // file items statuses could be only in finished state:
        var areAllFilesFinished = root.GetLeafsOf(child => child.Children)
            .Count();

        // Only successful files count, so a failed file is not reported as sent or received.
        var fileItemsFinishedCount = root.GetLeafsOf(child => child.Children)
            .Count(child => child.TransferStatus is SessionNodeStatus.Success);

        var transferType = root.Direction == InOut.Out
            ? TranslationKeys.Files_From_Two_Files_Sent_Status_Text.GetEnumValue()
            : TranslationKeys.Files_From_Two_Files_Received_Status_Text.GetEnumValue();

        // With three leaves, two of them successful, this reads "2 of 3" followed by the sent or
        // received text.
        return $"{fileItemsFinishedCount} of {areAllFilesFinished} {transferType}";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
