/*
 * Splits a bound device display name into a prefix and suffix for display. A name containing
 * ".melranex" is split by a shared helper into email and name parts. Any other string goes whole
 * into the prefix, and a non-string value gives two empty parts.
 */
using System.Globalization;
using System.Windows.Data;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

internal class DeviceDisplayNameToPartsConverter : IValueConverter
{
    public record struct DeviceDisplayNameParts(string Prefix, string Suffix)
    {
        /// <summary>
        /// Rejoins the parts. For a name without ".melranex" this gives back the input, since
        /// Suffix is empty.
        /// </summary>
        public string DeviceDisplayName => Prefix + Suffix;
        public static DeviceDisplayNameParts Empty { get; } = new(string.Empty, string.Empty);
    }

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Null and non-string values get Empty rather than null, so bindings to Prefix or Suffix
        // still receive empty strings.
        if (value is not string deviceDisplayName)
        {
            return DeviceDisplayNameParts.Empty;
        }

        if (IsMagicDns(deviceDisplayName))
        {
            MeshnetViewHelpers.SplitMagicDnsToEmailAndMelranexName(deviceDisplayName, out var email, out var melranexName);

            return new DeviceDisplayNameParts(email, melranexName);
        }

        return new DeviceDisplayNameParts(deviceDisplayName, string.Empty);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();

    /// <summary>
    /// Ordinal, case-sensitive substring test anywhere in the name, so ".MELRANEX" does not count.
    /// </summary>
    private static bool IsMagicDns(string deviceDisplayName) => deviceDisplayName.Contains(".melranex");
}
