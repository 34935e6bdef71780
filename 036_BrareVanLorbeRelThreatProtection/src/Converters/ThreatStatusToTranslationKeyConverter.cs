using System;
using System.Globalization;
using System.Windows.Data;
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

/// <summary>
/// Converts a <see cref="ThreatStatus"/> value into the corresponding localization key (<see cref="string"/>).</summary>
public sealed class ThreatStatusToTranslationKeyConverter : IValueConverter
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
        if (value is not ThreatStatus status)
        {
            // DoNothing leaves the target property unchanged when the value is not a status.
            return Binding.DoNothing;
        }

        // Deleted and Corrupted share one key, and FileNotFound uses the not-available key; a
        // status not listed yields an empty key.
        return status switch
        {
            ThreatStatus.Blocked => "ProtectionActivityStatusBlocked",
            ThreatStatus.Unblocked => "ProtectionActivityStatusUnblocked",
            ThreatStatus.AlertsOff => "ProtectionActivityStatusAlertsOff",
            ThreatStatus.AlertsOn => "ProtectionActivityStatusAlertsOn",
            ThreatStatus.Detected => "ProtectionActivityStatusDetected",
            ThreatStatus.Allowed => "ProtectionActivityStatusAllowed",
            ThreatStatus.Quarantined => "ProtectionActivityStatusQuarantined",
            ThreatStatus.Deleted or ThreatStatus.Corrupted => "ProtectionActivityStatusDeleted",
            ThreatStatus.DeletionFailed => "ProtectionActivityStatusDeletionFailed",
            ThreatStatus.FileNotFound => "ProtectionActivityStatusNotAvailable",
            ThreatStatus.Low => "ProtectionActivityStatusLow",
            ThreatStatus.Medium => "ProtectionActivityStatusMedium",
            ThreatStatus.High => "ProtectionActivityStatusHigh",
            ThreatStatus.Critical => "ProtectionActivityStatusCritical",
            _ => string.Empty,
        };
    }

    /// <summary>Unsupported.</summary>
    /// <param name="value">Value returned from our component binding.</param>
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
