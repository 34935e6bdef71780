/*
 * One-way converter that turns a device display name string into a Prefix/Suffix pair that a
 * template can bind to separately. Names containing ".melranex" are split by MeshnetViewHelpers.
 * Other strings stay whole, and non-strings give an empty pair.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using LorbeRel.Application.ViewModels.Meshnet.Lists;

namespace BrareVan.LorbeRel.Notifications.Shared.Meshnet.Converters;

public class DeviceDisplayNameToPartsConverter : IValueConverter
{
    /// <summary>
    /// DeviceDisplayName joins Prefix and Suffix in that order, so for an unsplit name it equals
    /// the original input.
    /// </summary>
    public record struct DeviceDisplayNameParts(string Prefix, string Suffix)
    {
        public static DeviceDisplayNameParts Empty { get; } = new(string.Empty, string.Empty);

        public string DeviceDisplayName => Prefix + Suffix;
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string deviceDisplayName)
        {
            // Null or non-string values give two empty strings rather than null, so bindings on
            // Prefix or Suffix never receive null.
            return DeviceDisplayNameParts.Empty;
        }

        // Names containing ".melranex" are split in two; any other name stays whole in Prefix with an
        // empty Suffix.
        if (IsMagicDns(deviceDisplayName))
        {
            MeshnetViewHelpers.SplitMagicDnsToEmailAndMelranexName(deviceDisplayName, out var prefix, out var suffix);

            return new DeviceDisplayNameParts(prefix, suffix);
        }

        return new DeviceDisplayNameParts(deviceDisplayName, string.Empty);
    }

    /// <summary>
    /// The converter is one-way; binding back through it throws.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    private static bool IsMagicDns(string deviceDisplayName)
    {
        // string.Contains(string) is ordinal and case-sensitive, so ".MELRANEX" does not match,
        // while ".melranex" anywhere in the name does.
        return deviceDisplayName.Contains(".melranex");
    }
}
