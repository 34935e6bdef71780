/*
 * Computes the left grid column width that splits the free space of the title bar evenly on both
 * sides of the text input, never going below the minimum side width. If fewer than four values
 * arrive or any of them is not a double, it returns a zero width.
 */
using System.Windows;

namespace BrareVan.LorbeRel.Shell.TitleBar.Converters;

internal class BindableGridLeftOffsetConverter : System.Windows.Data.IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (values.Length < 4 ||
            values[0] is not double totalWidth ||
            values[1] is not double minSideWidth ||
            values[2] is not double rightButtonWidth ||
            values[3] is not double textInputActualWidth)
        {
            return new GridLength(0);
        }

        // Example: total 1000, min side 100, right button 50, input 400 gives 100 + 450/2 = 325.
        // With total 500 the slack is -50, giving 75, which Max raises to 100.
        var leftColumnWidth = minSideWidth + ((totalWidth - minSideWidth - rightButtonWidth - textInputActualWidth)/ 2);

        return new GridLength(Math.Max(minSideWidth, leftColumnWidth));
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
