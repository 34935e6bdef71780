using System;
using System.Globalization;
using System.Windows.Data;
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

/// <summary>
/// Converts a <see cref="UnifiedThreatCategory"/> value into the corresponding localization key (<see cref="string"/>).</summary>
public sealed class ThreatCategoryToTranslationKeyConverter : IValueConverter
{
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
        if (value is not UnifiedThreatCategory category)
        {
            // DoNothing leaves the target property at its current value instead of setting a key.
            return Binding.DoNothing;
        }

        // Each category maps to one translation key; a category not listed yields an empty key.
        return category switch
        {
            UnifiedThreatCategory.MaliciousFile => "ProtectionActivityCategoryMaliciousFile",
            UnifiedThreatCategory.DoubleExtensionFile => "ProtectionActivityCategoryDoubleExtensionFile",
            UnifiedThreatCategory.VulnerableApp => "ProtectionActivityCategoryVulnerableApp",
            UnifiedThreatCategory.Malware => "ProtectionActivityCategoryMalware",
            UnifiedThreatCategory.ScamDetection => "ProtectionActivityCategoryScamDetection",
            UnifiedThreatCategory.AdBlock => "ProtectionActivityCategoryAdBlock",
            UnifiedThreatCategory.Tracker => "ProtectionActivityCategoryTracker",
            _ => string.Empty,
        };
    }

    /// <summary>Unsupported.</summary>
    /// <param name="value">Value passed into our component.</param>
    /// <param name="targetType">Unused.</param>
    /// <param name="parameter">Unused.</param>
    /// <param name="culture">Unused.</param>
    /// <returns>Nothing.</returns>
    /// <exception cref="NotSupportedException">Method is not supported.</exception>
    public object ConvertBack(
        object value,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
