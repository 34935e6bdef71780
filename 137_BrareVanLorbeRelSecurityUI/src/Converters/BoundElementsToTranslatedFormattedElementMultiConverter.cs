using System.Globalization;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Security.UI.Converters;

/// <summary>
/// A multi-value converter that processes multiple bound elements,
/// using a translated format string to format any non-format elements.
/// </summary>
internal class BoundElementsToTranslatedFormattedElementMultiConverter : IMultiValueConverter
{
    /// <summary>
    /// Index of the format string.
    /// </summary>
    public int FormatIndex { get; set; }

    /// <summary>
    /// Uses the string at FormatIndex as the format and the remaining values as its arguments, in
    /// their bound order.
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Checks if format can be found
        if (values.Length <= FormatIndex
            || values[FormatIndex] is not string format)
        {
            return values;
        }

        // Drops the format by reference, so another value that is the same string instance would
        // be dropped too.
        var parameters = values.Where(x => x != (object)format).ToArray();
        return string.Format(format, parameters);
    }

    public object[] ConvertBack(
        object value,
        Type[] targetTypes,
        object parameter,
        CultureInfo culture) =>
            throw new NotSupportedException();
}
