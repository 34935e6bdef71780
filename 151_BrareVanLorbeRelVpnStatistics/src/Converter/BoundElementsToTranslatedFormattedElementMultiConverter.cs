using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Vpn.Statistics.Converter;

/// <summary>
/// Provides a converter for multi-value bindings in WPF applications.
/// </summary>
/// <remarks>
/// Converts bound elements to a translated formatted element.
/// </remarks>
internal class BoundElementsToTranslatedFormattedElementMultiConverter : IMultiValueConverter
{
    /// <summary>
    /// Position in the bound values of the format string. Defaults to 0, so the format is the first
    /// binding unless XAML sets another index.
    /// </summary>
    public int FormatIndex { get; set; }

    /// <summary>
    /// Converts the provided values into a formatted string using the specified format class item's index in the array.
    /// </summary>
    /// <param name="values">The array of values to be converted.:</param>
    /// <param name="targetType">The target type of the conversion.</param>
    /// <param name="parameter">Additional parameter for the conversion.</param>
    /// <param name="culture">The culture-specific information used for the conversion.</param>
    /// <returns>
    /// Returns the formatted string built from the format item and the remaining values if the array holds more elements than the format index and the format item is a string, otherwise returns the input values as is.
    /// </returns>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // The format index must lie within the values. Anything that is not a string at that index
        // falls through to returning the input unchanged.
        if (values.Length > FormatIndex
            && values[FormatIndex] is string format)
        {
            // The arguments are every bound value except those that are the same object as the
            // format. The comparison is reference equality on object, so a later binding holding
            // that very string instance is dropped too, and the placeholders shift. Example: ["{0}
            // {1}", "Mon", 5] gives "Mon 5".
            return string.Format(format, values.Where(x => x != format).ToArray());
        }

        // The raw array is returned instead of a string. A target expecting text gets an object[]
        // here.
        return values;
    }

    /// <summary>
    /// Converting back is not supported.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="targetTypes">An array of types representing the target types for the conversion.</param>
    /// <param name="parameter">A parameter to pass to the converter.</param>
    /// <param name="culture">The culture information for the conversion.</param>
    /// <returns>Never returns.</returns>
    public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        // One-way only. A TwoWay binding using this converter throws on write-back.
        throw new System.NotSupportedException();
    }
}
