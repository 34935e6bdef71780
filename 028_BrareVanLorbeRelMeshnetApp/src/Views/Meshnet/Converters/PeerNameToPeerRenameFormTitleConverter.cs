/*
 * Builds a rename form title from the translated rename title, followed by the peer name in curly
 * quotes.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

internal class PeerNameToPeerRenameFormTitleConverter : IValueConverter
{
    /// <summary>
    /// A null value interpolates as empty, leaving only the quotes.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        $"{TranslationKeys.RenameMachineTitle.GetEnumValue()} “{value}”";

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
