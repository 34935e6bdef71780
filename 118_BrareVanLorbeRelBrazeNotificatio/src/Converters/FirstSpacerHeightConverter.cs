using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.LorbeRel.BrazeNotifications.Converters;

/// <summary>
/// Computes the height of the first spacer.
/// Values: [0] container height, convertible to double
/// [1] icon top offset; when it is set, the container height is returned unchanged
/// [2] actionable top offset (double), subtracted from the container height
/// Returns max(0, containerHeight - actionable top offset) when [1] is null or unset.
/// </summary>
public sealed class FirstSpacerHeightConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is null || values.Length != 3)
        {
            return DependencyProperty.UnsetValue;
        }

        object maskApplied = values[0];
        object iconTopOffset = values[1];
        object actionableTopOffset = values[2];

        if (maskApplied == DependencyProperty.UnsetValue)
        {
            return DependencyProperty.UnsetValue;
        }

        var containerHeight = System.Convert.ToDouble(maskApplied, culture);

        // Any set icon offset, even zero, returns the full container height.
        if (iconTopOffset is not null && iconTopOffset != DependencyProperty.UnsetValue)
        {
            return containerHeight;
        }

        // A non-double offset counts as 0. For example, with height 120 and offset 150 the result
        // is clamped to 0, and with offset 40 it is 80.
        var referencedTopOffset = actionableTopOffset is double actionableOffset ? actionableOffset : 0.0;
        return Math.Max(0, containerHeight - referencedTopOffset);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
