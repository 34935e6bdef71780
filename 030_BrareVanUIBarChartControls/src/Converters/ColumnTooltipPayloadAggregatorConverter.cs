/*
 * Pairs a column's payload with its label for a tooltip multi-binding. Given exactly a
 * ColumnPayload and a ListOfColumnLabel, it wraps both in a ColumnTooltipPayload, and otherwise it
 * returns UnsetValue.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using BrareVan.UI.BarChart.Controls.Contracts;

namespace BrareVan.UI.BarChart.Controls.Converters;

public class ColumnTooltipPayloadAggregatorConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is not null
            && values.Length == 2
            && values[0] is ColumnPayload tooltipPayload
            && values[1] is ListOfColumnLabel columnLabels)
        {
            return new ColumnTooltipPayload
            {
                ColumnPayload = tooltipPayload,
                ColumnLabel = columnLabels.FirstOrDefault(l => l.ColumnId == tooltipPayload.Id)
            };
        }
        return DependencyProperty.UnsetValue;
    }
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
