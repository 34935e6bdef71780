/*
 * Splits a device display name into a prefix and suffix pair for one-way WPF binding. A non-string
 * value gives empty parts. A name containing ".melranex" is split in two by the shared meshnet
 * view helper. Any other name becomes the prefix with an empty suffix. ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters
{
    #nullable enable
    internal class DeviceDisplayNameToPartsConverter : IValueConverter
        {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not string deviceDisplayName)
            {
                return DeviceDisplayNameParts.Empty;
            }

            // The check is a case-sensitive substring match anywhere in the name, so
            // "pc.melranex.net" takes this branch but "PC.MELRANEX" falls through to the plain
            // branch.
            if (IsMagicDns(deviceDisplayName))
            {
                global::LorbeRel.Application.ViewModels.Meshnet.Lists.MeshnetViewHelpers.SplitMagicDnsToEmailAndMelranexName(
                    deviceDisplayName,
                    out string prefix,
                    out string suffix
                );
                return new DeviceDisplayNameParts(prefix, suffix);
            }

            return new DeviceDisplayNameParts(deviceDisplayName, string.Empty);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static bool IsMagicDns(string deviceDisplayName)
        {
            return deviceDisplayName.Contains(".melranex");
        }
        
        #region DeviceDisplayNameParts

        internal record struct DeviceDisplayNameParts(string Prefix, string Suffix)
        {
            public static DeviceDisplayNameParts Empty { get; } = new(string.Empty, string.Empty);
            /// <summary>
            /// Rebuilds the display text by concatenating the two parts, so plain names come back
            /// unchanged because their suffix is empty.
            /// </summary>
            public string DeviceDisplayName => Prefix + Suffix;
        }

        #endregion
    }
        #nullable disable
}
