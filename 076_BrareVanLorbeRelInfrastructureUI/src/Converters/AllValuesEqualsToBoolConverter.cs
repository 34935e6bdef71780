/*
 * Multi-binding converter that returns true only when at least one value is supplied and every
 * value equals the first by object.Equals. An empty array gives false. ConvertBack is not
 * supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Converters;

public class AllValuesEqualsToBoolConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        => values.Length > 0 && values.All(x => Equals(x, values[0]));

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
