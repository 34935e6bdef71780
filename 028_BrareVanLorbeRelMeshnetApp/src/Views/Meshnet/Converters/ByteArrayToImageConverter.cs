using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

/// <summary>
/// Turns encoded image bytes (such as the invitation QR code) into an image source; anything else gives null.
/// </summary>
internal class ByteArrayToImageConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is byte[] { Length: > 0 } bytes ? new ImageSourceConverter().ConvertFrom(bytes) : null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
