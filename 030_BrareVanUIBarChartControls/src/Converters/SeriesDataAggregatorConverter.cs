/*
 * Builds the total text for one series by adding up its column values. It leaves out any value
 * that is not positive, any value above the chart's maximum, and any column whose total across all
 * series is greater than that maximum. Convert expects five bound values in a fixed order. It
 * returns an empty string when they do not match or when nothing is left to add.
 */
using BrareVan.UI.BarChart.Controls.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BrareVan.UI.BarChart.Controls.Converters
{
    public class SeriesDataAggregatorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values is { Length: 5 }
                && values[0] is IEnumerable<ColumnSeries> series
                && values[1] is SeriesIdentifier identifier
                && values[2] is double maxValue
                && values[3] is string finishTimeMark
                && values[4] is string finishedChecksMark)
            {
                // Several series entries may share the identifier, and their columns are merged
                // into one sequence before filtering.
                var columns = series.Where(serie => serie.Identifier == identifier)
                            .SelectMany(serie => serie.Columns);

                var invalidColumns = GetInvalidColumns(series, maxValue);

                // With maxValue 10, Column1 holds 4 for Series1 and 7 for Series2, a total of 11,
                // so it is dropped for both series. A Column2 value of 3 for Series1 then gives 3,
                // shown as 3, finishTimeMark, a space and finishedChecksMark.
                var sum = columns.Where(c => c.Value <= maxValue
                                          && c.Value > 0
                                          && !invalidColumns.Contains(c.Column))
                                 .Sum(c => c.Value);

                return sum > 0
                    ? $"{sum}{finishTimeMark} {finishedChecksMark}"
                    : string.Empty;
            }

            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Groups every column entry of every series by column and sums the values, with negative
        /// values counting toward the total as well. It returns the columns whose total is greater
        /// than maxValue.
        /// </summary>
        private static IEnumerable<ColumnIdentifier> GetInvalidColumns(IEnumerable<ColumnSeries> series, double maxValue)
        {
            var columnValues = series.SelectMany(s => s.Columns)
                                     .GroupBy(c => c.Column)
                                     .ToDictionary(g => g.Key, g => g.Sum(c => c.Value));

            return columnValues.Where(kvp => kvp.Value > maxValue)
                               .Select(kvp => kvp.Key);
        }
    }
}
