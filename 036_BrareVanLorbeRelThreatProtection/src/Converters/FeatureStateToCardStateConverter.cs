/*
 * Reduces an array of feature states to one card state, checking in order. All Enabled gives
 * Enabled, any Paused gives Paused, and none Enabled gives Disabled. A mix of Enabled and Disabled
 * gives PartiallyEnabled. Input that is not a ThreatProtectionFeatureState array gives Disabled.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

internal class FeatureStateToCardStateConverter : IValueConverter
{
    public object Convert(object values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is not ThreatProtectionFeatureState[] boundStates)
        {
            return FeatureCardState.Disabled;
        }

        // An empty array passes All vacuously, so it maps to Enabled, not Disabled.
        var allEnabled = boundStates.All(l => l == ThreatProtectionFeatureState.Enabled);
        if (allEnabled)
        {
            return FeatureCardState.Enabled;
        }

        var anyIsPaused = boundStates.Any(l => l == ThreatProtectionFeatureState.Paused);
        if (anyIsPaused)
        {
            return FeatureCardState.Paused;
        }

        var allDisabled = boundStates.All(l => l != ThreatProtectionFeatureState.Enabled);
        if (allDisabled)
        {
            return FeatureCardState.Disabled;
        }

        // At this point at least one state is Enabled, none is Paused, and not all are Enabled.
        // For example, [Enabled, Disabled] gives PartiallyEnabled. A state outside these three
        // values falls through to Disabled.
        var anyEnabled = boundStates.Any(l => l == ThreatProtectionFeatureState.Enabled);
        var anyDisabled = boundStates.Any(l => l == ThreatProtectionFeatureState.Disabled);
        if (anyDisabled && anyEnabled)
        {
            return FeatureCardState.PartiallyEnabled;
        }

        return FeatureCardState.Disabled;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
