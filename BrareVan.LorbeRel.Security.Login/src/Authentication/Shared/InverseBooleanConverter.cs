/*
 * Negates a bool in both directions, so a two-way binding round-trips: true shows as false and
 * writes back as true.
 */
using System.Globalization;
using System.Windows.Data;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Converters;

namespace BrareVan.LorbeRel.Security.Authentication.Shared;

[ValueConversion(typeof(bool), typeof(bool))]
public sealed class InverseBooleanConverter : ValueConverter<bool, bool>
{
    protected override bool CoreConvert(bool value, Type targetType, object parameter, CultureInfo culture)
    {
        return !value;
    }

    protected override bool CoreConvertBack(bool value, Type targetType, object parameter, CultureInfo culture)
    {
        return !value;
    }
}
