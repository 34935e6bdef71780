/*
 * Renders an SVG read from a bound Stream into a frozen WPF DrawingImage using SharpVectors.
 * ProvideValue returns the instance itself, so XAML can use it inline as a binding's converter
 * without declaring a resource.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using SharpVectors.Converters;
using SharpVectors.Renderers.Wpf;

namespace BrareVan.LorbeRel.Products.Converters;

[ValueConversion(typeof(Stream), typeof(ImageSource))]
public sealed class StreamSvgImageConverter : MarkupExtension, IValueConverter
{
    /// <summary>
    /// Shared by every conversion; keeps SVG text as text rather than turning it into geometry.
    /// </summary>
    private static readonly WpfDrawingSettings _settings = new()
    {
        IncludeRuntime = true,
        TextAsGeometry = false
    };

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

    public object Convert(object value,
                          Type targetType,
                          object parameter,
                          CultureInfo culture)
    {
        // Non-stream input, a null drawing and any exception while reading all return UnsetValue,
        // so the target property keeps its default or fallback value instead of the binding
        // failing.
        if (value is not Stream stream)
        {
            return DependencyProperty.UnsetValue;
        }

        try
        {
            using var svgReader = new FileSvgReader(_settings, false);
            var drawingGroup = svgReader.Read(stream);
            if (drawingGroup is null)
            {
                return DependencyProperty.UnsetValue;
            }

            var drawingImage = new DrawingImage(drawingGroup);
            // Freezing makes the image read-only and usable from threads other than the one that
            // created it.
            drawingImage.Freeze();

            return drawingImage;
        }
        catch
        {
            return DependencyProperty.UnsetValue;
        }
    }

    public object ConvertBack(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
