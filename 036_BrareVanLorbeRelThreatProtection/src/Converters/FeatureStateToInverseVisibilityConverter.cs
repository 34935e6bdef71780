/*
 * Shows an element only while a feature is not running. Disabled and Paused map to Visible, and
 * every other state maps to Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

[ValueConversion(typeof(bool), typeof(Visibility))]
internal class FeatureStateToInverseVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Unboxing cast: the binding must supply a ThreatProtectionFeatureState, because null or
        // another type throws here instead of returning a fallback.
        var featureState = (ThreatProtectionFeatureState)value;
        var isDisabled = featureState == ThreatProtectionFeatureState.Disabled ||
            featureState == ThreatProtectionFeatureState.Paused;
        return isDisabled ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
