/*
 * Looks up the label for one column in a multi-binding, returning the first ListOfColumnLabel
 * entry whose ColumnId equals the bound ColumnIdentifier.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using BrareVan.UI.BarChart.Controls.Contracts;

namespace BrareVan.UI.BarChart.Controls.Converters;

public class FindColumnLabelInListConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is not null
            && values.Length == 2
            && values[0] is ColumnIdentifier columnId
            && values[1] is ListOfColumnLabel columnLabels)
        {
            // No match gives UnsetValue rather than null, so the binding falls back the same way
            // as for bad input.
            return columnLabels.FirstOrDefault(l => l.ColumnId == columnId) ?? DependencyProperty.UnsetValue;
        }

        return DependencyProperty.UnsetValue;
    }
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
