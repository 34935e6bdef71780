/*
 * Builds the summary block for an incoming transfer. File nodes are gathered from each transfer's
 * tree. Exactly one file gives a block with that file's name, extension, size and matching icon.
 * Any other count gives a folder-icon block whose name is a file count and whose extension is the
 * localized Files text. Sizes are formatted in binary units.
 */
using BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using RalsaFen.Controls.Controls;
using RalsaFen.Controls.Controls.Icons;
using BrareVan.MelranexDrop.Utilities;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;
using BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Application.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;
using LorbeRel.Resources;
using static BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop.ByteCountToFileSizeConverter;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Converters;

internal class TransfersToIncomingBlockConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Exactly two bound values are expected, with the transfers first; otherwise UnsetValue
        // lets the binding use its fallback.
        if (values.Length != 2
            || values[0] is not IEnumerable<TransferableItemModel> transfers)
        {
            return DependencyProperty.UnsetValue;
        }

        // Only nodes with ItemType File are kept, so folder nodes add nothing to the size or the
        // count.
        var files = transfers
            .SelectMany(x => x.GetLeafsOf(ite => ite.Children))
            .Where(x => x.ItemType == ItemType.File)
            .ToArray();

        // The list pattern matches only a one-element array; zero files also go to
        // ToMultipleBlock, giving a zero size and the name "0".
        return files is [var file]
            ? ToSingleBlock(file)
            : ToMultipleBlock(files);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    private static object ToSingleBlock(TransferableItemModel file)
    {
        var size = FormatFileSize(file.Size, SizeType.Binary);
        // The name is split into an extension and a bare name, and the extension selects the icon
        // through ToIconType24.
        var extension = file.Name.ToExtensionSafe();
        var name = file.Name.ToFileNameWithoutExtensionSafe();
        var icon = FullFileNameToIconConverter.ToIconType24(extension);

        return new IncomingBlock
        {
            Name = name,
            Extension = extension,
            Size = size,
            Icon = icon,
            IsSingle = true,
        };
    }

    private static object ToMultipleBlock(TransferableItemModel[] files)
    {
        var size = FormatFileSize(files.Sum(x => x.Size), SizeType.Binary);
        // The shown count sums FilesCount over the file nodes instead of using the array length.
        var name = files.Sum(x => x.FilesCount).ToString();

        return new IncomingBlock
        {
            Name = name,
            Extension = TranslationKeys.Files.GetEnumValue(),
            Size = size,
            Icon = IconTypes.SystemFolder24,
            IsSingle = false,
        };
    }

    internal record IncomingBlock
    {
        public string Name { get; init; } = string.Empty;
        public string Extension { get; init; } = string.Empty;
        public string Size { get; init; } = string.Empty;
        public IconTypes Icon { get; init; }
        public bool IsSingle { get; init; }
    }
}
