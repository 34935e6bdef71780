using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using SharpVectors.Converters;
using SharpVectors.Renderers.Wpf;

namespace BrareVan.LorbeRel.BrazeNotifications.Converters;

/// <summary>
/// Converts a <see cref="Stream"/> containing SVG data to a WPF <see cref="ImageSource"/>.
/// DTD processing is disabled while reading the stream.
/// </summary>
public sealed class StreamSvgImageConverter : IValueConverter
{
    /// <summary>
    /// Shared by every conversion; text stays as text rather than being turned into geometry.
    /// </summary>
    private static readonly WpfDrawingSettings _settings = new()
    {
        IncludeRuntime = true,
        TextAsGeometry = false
    };

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Anything other than a stream, including null, leaves the target property unset.
        if (value is not Stream stream)
        {
            return DependencyProperty.UnsetValue;
        }

        try
        {
            // The reader is disposed after each conversion; the stream itself is not disposed
            // here.
            using var reader = new FileSvgReader(_settings, enableDtdProcessing: false);
            var drawingGroup = reader.Read(stream);

            // A stream that yields no drawing is treated like a failed read.
            if (drawingGroup is null)
            {
                return DependencyProperty.UnsetValue;
            }

            var drawingImage = new DrawingImage(drawingGroup);
            // Freezing makes the image read-only, so it can be used from any thread and WPF needs
            // no change tracking.
            drawingImage.Freeze();

            return drawingImage;
        }
        catch
        {
            // We don't want to write logs as each error can be written thousands of times.
            return DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// One-way only; binding back to a stream is not supported.
    /// </summary>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
