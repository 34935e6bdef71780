/*
 * Binding converter that renders an SVG icon from a bound URI string and falls back to a bundled
 * SVG when that fails. It can be used directly as a XAML markup extension. Http and https
 * addresses go through SharpVectors' image converter. Any other URI is read as an application
 * resource stream and drawn with a SharpVectors reader. If both attempts give nothing, UnsetValue
 * lets the binding use its own fallback value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Markup;
using SharpVectors.Converters;
using SharpVectors.Renderers.Wpf;

namespace BrareVan.LorbeRel.Notifications.Views.InAppNotifications.Converters;

public sealed class SvgIconWithFallbackConverter : MarkupExtension, IValueConverter
{
    private const string FallbackIconPath =
        "pack://application:,,,/BrareVan.LorbeRel.Notifications;component/Views/InAppNotifications/Assets/FallbackNotificationIcon.svg";

    /// <summary>
    /// Shared by every resource render; text in the SVG stays as text instead of being turned into
    /// outline geometry.
    /// </summary>
    private static readonly WpfDrawingSettings _settings = new()
    {
        IncludeRuntime = true,
        TextAsGeometry = false,
    };

    private static readonly SvgImageConverterExtension _remoteSvgConverter = new();

    public override object ProvideValue(IServiceProvider serviceProvider) => this;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return Render(value as string, targetType, parameter, culture)
               ?? Render(FallbackIconPath, targetType, parameter, culture)
               ?? DependencyProperty.UnsetValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    private static ImageSource? Render(string? source, Type targetType, object parameter, CultureInfo culture)
    {
        // Blank strings and strings that cannot form a URI yield null, which makes Convert try the
        // fallback icon.
        if (string.IsNullOrWhiteSpace(source) || !Uri.TryCreate(source, UriKind.RelativeOrAbsolute, out var uri))
        {
            return null;
        }

        try
        {
            if (uri.IsAbsoluteUri && uri.Scheme is "http" or "https")
            {
                return _remoteSvgConverter.Convert(source, targetType, parameter, culture) as ImageSource;
            }

            return RenderFromResource(uri);
        }
        catch
        {
            return null;
        }
    }

    private static DrawingImage? RenderFromResource(Uri uri)
    {
        var stream = Application.GetResourceStream(uri)?.Stream;
        if (stream is null)
        {
            return null;
        }

        using (stream)
        {
            using var reader = new FileSvgReader(_settings, false);
            if (reader.Read(stream) is not DrawingGroup drawing)
            {
                return null;
            }

            var image = new DrawingImage(drawing);
            // A frozen image cannot be modified and can be shared across threads.
            image.Freeze();
            return image;
        }
    }
}
