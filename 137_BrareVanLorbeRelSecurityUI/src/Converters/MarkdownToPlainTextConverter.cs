/*
 * Converts a Markdown string to plain text for bindings by parsing it into text tokens and joining
 * the Text of each token.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

namespace BrareVan.LorbeRel.Security.UI.Converters;

internal sealed class MarkdownToPlainTextConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Null or any non-string value becomes an empty string; converting back is not supported.
        if (value is not string markdown)
        {
            return string.Empty;
        }

        return string.Concat(TextToken.FromMd(markdown)
            .Select(token => token.Text));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
