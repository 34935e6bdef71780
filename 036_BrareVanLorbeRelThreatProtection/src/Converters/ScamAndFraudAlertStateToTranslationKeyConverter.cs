/*
 * Maps a bool enabled flag to the value GetEnumValue yields for the scam-and-fraud alert's Enabled
 * or Disabled translation key.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

[ValueConversion(typeof(bool), typeof(TranslationKeys))]
internal class ScamAndFraudAlertStateToTranslationKeyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Anything but a bool, null included, yields DependencyProperty.UnsetValue, so the binding
        // falls back to its FallbackValue or the property default.
        if (value is not bool isEnabled)
        {
            return DependencyProperty.UnsetValue;
        }

        // False selects the Disabled key, and true falls through to Enabled.
        if (isEnabled is false)
        {
            return ThreatProtectionTranslationKeys.ThreatProtectionScamAndFraudAlertDisabled.GetEnumValue();
        }

        return ThreatProtectionTranslationKeys.ThreatProtectionScamAndFraudAlertEnabled.GetEnumValue();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
