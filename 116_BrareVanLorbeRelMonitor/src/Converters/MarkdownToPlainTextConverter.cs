/*
 * Converts a bound Markdown string to plain text for WPF bindings by tokenising it and keeping
 * only each token's text; converting back is not supported.
 */
using System.Globalization;
using System.Windows.Data;
using BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

namespace BrareVan.LorbeRel.Monitor.Converters;

/// <summary>
/// Strips Markdown formatting from a string, returning the text of its tokens.
/// </summary>
internal sealed class MarkdownToPlainTextConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Any non-string value, null included, shows as an empty string instead of throwing.
        if (value is not string markdown)
        {
            return string.Empty;
        }

        var tokens = TextToken.FromMd(markdown);
        // Token texts are joined with no separator, so any spacing must already be inside the
        // tokens.
        return string.Concat(tokens.Select(token => token.Text));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
