/*
 * Filters the bound series down to those whose column values add up to more than zero, so series
 * without data are left out.
 */
using BrareVan.UI.BarChart.Controls.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.UI.BarChart.Controls.Converters
{
    public class SeriesToNotEmptySeriesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IEnumerable<ColumnSeries> series)
            {
                // Where is lazy, so the filter runs again on each enumeration. A series whose
                // negative and positive values cancel to zero or less is dropped too.
                return series.Where(x => x.Columns.Sum(c => c.Value) > 0);
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
