/*
 * Finds the segment definition that styles a given series, for a multi-binding fed the series
 * identifier and the chart's list of definitions.
 */
using BrareVan.UI.BarChart.Controls.Contracts;
using BrareVan.UI.BarChart.Controls.Controls;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.UI.BarChart.Controls.Converters
{
    public class SeriesIdToSeriesDefinitionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values is { Length: 2 } && values[0] is SeriesIdentifier id
                && values[1] is ListOfSegmentDefinitions list)
            {
                // If several definitions share a SegmentId, the first one wins. No match returns
                // UnsetValue, so the binding uses its FallbackValue or the target's default.
                return list.FirstOrDefault(l => l.SegmentId == id)
                    ?? DependencyProperty.UnsetValue;
            }

            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
