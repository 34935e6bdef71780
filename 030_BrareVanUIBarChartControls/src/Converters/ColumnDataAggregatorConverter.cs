/*
 * Builds a column label for a multi-binding from four values (the number, then the series'
 * postfix, then a space and the series name) and returns UnsetValue for any other input shape.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using BrareVan.UI.BarChart.Controls.Contracts;

namespace BrareVan.UI.BarChart.Controls.Converters;

public class ColumnDataAggregatorConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is not null
            && values.Length == 4
            && values[0] is double columnDataValue
            && values[1] is SeriesIdentifier seriesId
            && values[2] is System.Collections.Generic.IDictionary<SeriesIdentifier, string> dict
            && values[3] is string seriesName)
        {
            // A series missing from the map yields a default pair whose null Value prints as
            // nothing, so 12.5 for Sales gives "12.5 Sales".
            return $"{columnDataValue}{dict.FirstOrDefault(l => l.Key == seriesId).Value} {seriesName}";
        }

        return DependencyProperty.UnsetValue;
    
    }
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
