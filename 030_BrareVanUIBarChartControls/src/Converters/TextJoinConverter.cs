/*
 * Joins the bound values into one string separated by single spaces.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BrareVan.UI.BarChart.Controls.Converters
{
    internal class TextJoinConverter : IMultiValueConverter
    {
        private const string Separator = " ";

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values and null, empty or whitespace-only strings are skipped. A, null, a
            // blank and B give "A B", and if nothing remains the result is an empty string.
            return string.Join(Separator, ((IEnumerable)values).OfType<string>().Where(value => !string.IsNullOrWhiteSpace(value)));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
