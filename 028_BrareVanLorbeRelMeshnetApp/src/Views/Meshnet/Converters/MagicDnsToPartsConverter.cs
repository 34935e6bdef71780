/*
 * Splits a Magic DNS string into email and name parts through a shared view helper, for one-way
 * bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

internal class MagicDnsToPartsConverter : IValueConverter
{
    internal record struct MagicDnsParts(string Email, string MelranexName)
    {
        /// <summary>
        /// Joins the two parts with no separator between them.
        /// </summary>
        public readonly string MagicDns => Email + MelranexName;

        public static MagicDnsParts Empty { get; } = new(string.Empty, string.Empty);
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null or non-string input yields Empty, with both parts empty, rather than an error.
        if (value is not string magicDns)
        {
            return MagicDnsParts.Empty;
        }

        MeshnetViewHelpers.SplitMagicDnsToEmailAndMelranexName(magicDns, out var email, out var melranexName);

        return new MagicDnsParts(email, melranexName);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
