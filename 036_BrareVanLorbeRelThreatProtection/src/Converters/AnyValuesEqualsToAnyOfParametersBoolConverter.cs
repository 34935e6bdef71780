/*
 * Reports through a WPF multi-binding whether at least one bound value occurs in the array passed
 * as the converter parameter, comparing with each element's Equals via Array.IndexOf; null or
 * empty values, or a non-array parameter, give false.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Converters
{
    public class AnyValuesEqualsToAnyOfParametersBoolConverter : IMultiValueConverter
    {
        public object? Convert(object?[]? values, Type targetType, object? parameter, CultureInfo culture)
        {
            if (values is not null && values.Length > 0 && parameter is Array arrayParameters)
            {
                return values.Any(x => Array.IndexOf(arrayParameters, x) >= 0);
            }

            return false;
        }

        public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
