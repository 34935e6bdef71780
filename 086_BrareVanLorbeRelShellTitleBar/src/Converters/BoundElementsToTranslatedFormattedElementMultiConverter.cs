using System.Globalization;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Shell.TitleBar.Converters;

internal class BoundElementsToTranslatedFormattedElementMultiConverter : IMultiValueConverter
{
    public int FormatIndex { get; set; }

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // When FormatIndex lies past the values or holds no format string, the raw values array is
        // returned unchanged.
        if (values.Length <= FormatIndex || values[FormatIndex] is not string format)
        {
            return values;
        }

        // The format entry itself is left out of the arguments. The check compares references, so
        // an equal string that is a different instance stays in.
        return string.Format(format, values.Where(x => x != format).ToArray());
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
