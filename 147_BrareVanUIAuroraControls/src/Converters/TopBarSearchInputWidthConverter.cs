/*
 * Computes a top bar's search input width from four bound values. It takes the space left in the
 * center column after the creator section and an alignment control, caps that at the maximum width
 * and keeps it at 0 or more.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.UI.Aurora.Controls.Converters;

public sealed class TopBarSearchInputWidthConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (values.Length >= 4
            && values[0] is double maximumSearchInputWidth
            && values[1] is double centerContentColumnWidth
            && values[2] is GridLength creatorSectionWidth
            && creatorSectionWidth.IsAbsolute
            && values[3] is double searchInputAlignmentControlWidth)
        {
            // Example: with maximum 400, center 900, creator 200 and alignment 100, 600 is free
            // and the result is clamped to 400; with center 250, the free space of −50 becomes 0.
            double horizontalSpacingForCenterContent = centerContentColumnWidth - creatorSectionWidth.Value - searchInputAlignmentControlWidth;
            return Math.Max(0, Math.Min(maximumSearchInputWidth, horizontalSpacingForCenterContent));
        }

        // Returned when fewer than four values arrive, a value has the wrong type, or the creator
        // width is Auto or star, so the binding uses its fallback.
        return DependencyProperty.UnsetValue;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
