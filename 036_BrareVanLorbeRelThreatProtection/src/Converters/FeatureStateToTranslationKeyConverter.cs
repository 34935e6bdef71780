/*
 * Turns a bool blocked flag into the value GetEnumValue yields for the tracker blocker's Blocked
 * or Unblocked translation key.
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
internal class FeatureStateToTranslationKeyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Non-bool input, null included, returns UnsetValue, which WPF treats as no value, so the
        // target uses its FallbackValue or default.
        if (value is not bool isBlocked)
        {
            return DependencyProperty.UnsetValue;
        }

        // False selects the Unblocked key, and true falls through to Blocked.
        if (isBlocked is false)
        {
            return ThreatProtectionTranslationKeys.ThreatProtectionTrackerBlockerUnblocked.GetEnumValue();
        }

        return ThreatProtectionTranslationKeys.ThreatProtectionTrackerBlockerBlocked.GetEnumValue();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
