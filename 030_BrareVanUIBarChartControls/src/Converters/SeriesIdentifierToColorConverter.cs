/*
 * Turns a series identifier into the resource stored under a fixed key in the application's
 * resources, so each of the eight mapped series gets its own brush.
 */
using BrareVan.UI.BarChart.Controls.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.UI.BarChart.Controls.Converters
{
    public class SeriesIdentifierToColorConverter : IValueConverter
    {
        /// <summary>
        /// Keys are looked up in Application.Current.Resources when Convert runs, so a key found
        /// only in a local resource dictionary is not seen here.
        /// </summary>
        private readonly IReadOnlyDictionary<SeriesIdentifier, string> _map = new Dictionary<SeriesIdentifier, string>()
        {
            { SeriesIdentifier.Series1, "BgChartData1" },
            { SeriesIdentifier.Series2, "BgChartData2" },
            { SeriesIdentifier.Series3, "BgChartData3" },
            { SeriesIdentifier.Series4, "BgChartData4" },
            { SeriesIdentifier.Series5, "BgChartData5" },
            { SeriesIdentifier.Series6, "BgChartData6" },
            { SeriesIdentifier.Series7, "BgChartData7" },
            { SeriesIdentifier.Series8, "BgChartData8" }
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not SeriesIdentifier identifier)
            {
                return DependencyProperty.UnsetValue;
            }

            // An identifier absent from _map makes the dictionary indexer throw
            // KeyNotFoundException. A key absent from the resources yields UnsetValue instead.
            return Application.Current.Resources[_map[identifier]] ?? DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
