/*
 * Multi-binding converter that packs the bound values into a ThreatProtectionFeatureState array
 * when every value is one. If any value is something else, such as null, it returns an empty
 * array.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

public class BoundFeatureStatesToArrayConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // With zero values Any is false, so ConvertAll returns an empty typed array here as well.
        if (!values.Any(x => x is not ThreatProtectionFeatureState))
        {
            return Array.ConvertAll(values, x => (ThreatProtectionFeatureState)x);
        }

        return Array.Empty<ThreatProtectionFeatureState>();
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
