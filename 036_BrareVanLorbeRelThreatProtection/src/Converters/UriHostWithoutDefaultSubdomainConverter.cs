using System;
using System.Globalization;
using System.Windows.Data;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

/// <summary>
/// WPF IValueConverter, which converts forward direction: for absolute Uri,
/// returns its host without a "default subdomain" (SkippedDefaultSubdomainPart), else leaves the same.
/// </summary>
public class UriHostWithoutDefaultSubdomainConverter : IValueConverter
{
    private const string SkippedDefaultSubdomainPart = "www.";

    /// <summary>Runs when a value is passed into the component.</summary>
    /// <param name="value">Value passed into our component.</param>
    /// <param name="targetType">Unused.</param>
    /// <param name="parameter">Unused.</param>
    /// <param name="culture">Unused.</param>
    /// <returns>Converted value string.</returns>
    public object Convert(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        // A null value stays null, so TryCreate fails and null is returned.
        var original = value != null
            ? value.ToString()
            : null;

        // Best effort replace, if possible.
        if (Uri.TryCreate(original, UriKind.RelativeOrAbsolute, out var uri) &&
            uri?.IsAbsoluteUri == true)
        {
            if (uri.Host.StartsWith(SkippedDefaultSubdomainPart, StringComparison.OrdinalIgnoreCase))
            {
                return uri.Host.Substring(SkippedDefaultSubdomainPart.Length);
            }

            // For an absolute Uri only the host is returned, dropping scheme, port, path and
            // query.
            return uri.Host;
        }

        // Relative or unparsable input is returned as the original object, not as its string form.
        return value;
    }

    /// <summary>Unsupported.</summary>
    /// <param name="value">Value passed into our component.</param>
    /// <param name="targetType">Unused.</param>
    /// <param name="parameter">Unused.</param>
    /// <param name="culture">Unused.</param>
    /// <returns>Nothing.</returns>
    /// <exception cref="NotImplementedException">Method is not supported.</exception>
    public object ConvertBack(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
