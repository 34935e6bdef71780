/*
 * Decides whether an element tied to a percentage threshold of the chart's maximum is shown. It
 * takes the value, the comparison to apply, the maximum and the percent, in that order.
 */
using BrareVan.UI.BarChart.Controls.Contracts;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.UI.BarChart.Controls.Converters
{
    public class ThresholdPercentVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values is { Length: 4 }
                && values[0] is double valueToSplit
                && values[1] is ThresholdOperation thresholdOperation
                && values[2] is double maxValue
                && values[3] is double percent)
            {
                // With maxValue 10 and percent 10 the threshold is 1. A value of 0.5 is Visible
                // for LessOrEqual and Collapsed for Greater, while 12 is Visible for both.
                double threshold = maxValue * (percent / 100);
                // Each branch also shows values outside the range from 0 to maxValue: LessOrEqual
                // shows anything above maxValue, and Greater shows anything below zero. An unknown
                // operation is Visible.
                return thresholdOperation switch
                {
                    ThresholdOperation.LessOrEqual => valueToSplit <= threshold
                                                                    || valueToSplit > maxValue
                                                        ? Visibility.Visible : Visibility.Collapsed,
                    ThresholdOperation.Greater => valueToSplit >= threshold
                                                                || valueToSplit < 0
                                                        ? Visibility.Visible
                                                        : Visibility.Collapsed,
                    _ => Visibility.Visible
                };
            }

            // Input with the wrong count or types is shown rather than hidden.
            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
