/*
 * WPF converter that answers whether any element of a bound array equals the TpFeatureRunState
 * passed as the converter parameter. A value that is not an array, an empty array, or a parameter
 * of another type each yield false.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters;

public class AnyFeatureStateIsEqualToParameter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not System.Array enumerable)
        {
            return false;
        }

        TpFeatureRunState state;
        if ((enumerable?.Length > 0) && (parameter is TpFeatureRunState val))
        {
            state = val;
        }
        else
        {
            return false;
        }

        // OfType drops elements of other types, so a mixed array is compared only on its
        // TpFeatureRunState members.
        TpFeatureRunState[] states = enumerable.OfType<TpFeatureRunState>().ToArray();
        return states.Any(x => x == state);
    }

    public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
