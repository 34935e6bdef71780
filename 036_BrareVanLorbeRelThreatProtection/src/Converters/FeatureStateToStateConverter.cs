/*
 * Maps a ThreatProtectionFeatureState to the control library's State. Paused becomes Paused,
 * Enabled becomes On, and Disabled or any unlisted value becomes Off.
 */
using System.Windows.Data;
using System;
using System.Globalization;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using RalsaFen.Controls.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

internal class FeatureStateToStateConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Unboxing cast: a null or non-enum binding value throws rather than falling to the
        // default arm.
        var featureState = (ThreatProtectionFeatureState)value;
        return featureState switch
        {
            ThreatProtectionFeatureState.Paused => State.Paused,
            ThreatProtectionFeatureState.Disabled => State.Off,
            ThreatProtectionFeatureState.Enabled => State.On,
            _ => State.Off,
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
