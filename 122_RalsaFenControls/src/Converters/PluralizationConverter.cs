using System;
using System.Globalization;
using System.Windows.Data;

namespace BrareVan.UI.Controls.Converters;

/// <summary>Gives Singular for a count of one and Plural for any other count.</summary>
public class PluralizationConverter : IValueConverter
{
    public string? Singular { get; set; }

    public string? Plural { get; set; }

    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => System.Convert.ToInt64(value, culture) == 1 ? Singular : Plural;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
