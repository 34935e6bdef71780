/*
 * Typed base for value converters. Convert and ConvertBack check that the incoming value is of the
 * expected type and pass it to CoreConvert or CoreConvertBack. A wrong type, including null, and a
 * null result both become DependencyProperty.UnsetValue, which lets the binding use its fallback.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Converters;

public abstract class ValueConverter<T, V> : IValueConverter
{
    protected abstract V CoreConvert(T value, Type targetType, object parameter, CultureInfo culture);

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The type pattern never matches null, even when T is nullable.
        if (value is not T convertable)
        {
            return DependencyProperty.UnsetValue;
        }

        return CoreConvert(convertable, targetType, parameter, culture) as object ?? DependencyProperty.UnsetValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not V convertable)
        {
            return DependencyProperty.UnsetValue;
        }

        return CoreConvertBack(convertable, targetType, parameter, culture) as object ?? DependencyProperty.UnsetValue;
    }

    /// <summary>
    /// One-way by default; subclasses override this to support conversion back.
    /// </summary>
    protected virtual T CoreConvertBack(V value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
}
