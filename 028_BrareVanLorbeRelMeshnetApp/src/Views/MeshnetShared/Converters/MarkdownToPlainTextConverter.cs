/*
 * Strips markdown formatting for display by splitting the string into tokens and joining each
 * token's text. Any non-string value, null included, becomes an empty string, and ConvertBack
 * throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

namespace BrareVan.LorbeRel.Meshnet.App.Views.MeshnetShared.Converters;

internal sealed class MarkdownToPlainTextConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is string markdown
            ? string.Concat(TextToken.FromMd(markdown).Select(token => token.Text))
            : string.Empty;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
