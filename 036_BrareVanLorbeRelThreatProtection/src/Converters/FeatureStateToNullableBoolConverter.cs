/*
 * One-way WPF converter that maps ThreatProtectionFeatureState to a nullable bool for checkbox
 * bindings. A ConverterParameter of "true" makes Pausing show as unchecked.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

/// <summary>
/// Converts between ThreatProtectionFeatureState and a nullable boolean.
/// Used by feature checkbox bindings in settings pages.
/// </summary>
internal class FeatureStateToNullableBoolConverter : IValueConverter
{
    /// <inheritdoc/>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Values that are not a feature state, including null, pass through unchanged.
        if (value is not ThreatProtectionFeatureState state)
        {
            return value;
        }

        // Only a parameter whose text parses as true takes this branch; "false", null or
        // unparseable text falls to the default, where Pausing maps to true.
        if (bool.TryParse(parameter?.ToString(), out var isFalseOnPause) && isFalseOnPause)
        {
            return StateToBool(state, isFalseOnPause);
        }

        return StateToBool(state);
    }

    /// <inheritdoc/>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Despite the nullable return type, this only yields true or false, and unknown states map to
    /// false.
    /// </summary>
    private static bool? StateToBool(ThreatProtectionFeatureState state, bool isFalseOnPause = false)
        => state switch
        {
            ThreatProtectionFeatureState.Pausing => isFalseOnPause
                ? false
                : true,
            ThreatProtectionFeatureState.Unprotected => false,
            ThreatProtectionFeatureState.Protected => true,
            _ => false,
        };
}
