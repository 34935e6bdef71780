// Stands in for SharpVectors (SharpVectors.Converters / SharpVectors.Renderers.Wpf, not served here): the members the
// SVG converters use. It draws the <path d="..."> elements of an SVG (fill colour or black), nothing else.
// Built into SharpVectors.Runtime.Wpf (this folder), which 157, 118 and 097 reference.
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;

namespace SharpVectors.Renderers.Wpf
{
    public sealed class WpfDrawingSettings
    {
        public bool IncludeRuntime { get; set; }
        public bool TextAsGeometry { get; set; }
    }
}

namespace SharpVectors.Converters
{
    using SharpVectors.Renderers.Wpf;

    public sealed class FileSvgReader(WpfDrawingSettings settings, bool enableDtdProcessing) : IDisposable
    {
        public DrawingGroup? Read(Stream stream)
        {
            var drawing = new DrawingGroup();
            foreach (var path in XDocument.Load(stream).Descendants().Where(e => e.Name.LocalName == "path" && e.Attribute("d") is not null))
            {
                var fill = path.Attribute("fill")?.Value;
                var brush = fill is null or "none" ? Brushes.Black : (Brush)new BrushConverter().ConvertFromInvariantString(fill)!;
                drawing.Children.Add(new GeometryDrawing(brush, null, Geometry.Parse(path.Attribute("d")!.Value)));
            }

            return drawing.Children.Count == 0 ? null : drawing;
        }

        public void Dispose()
        {
        }
    }

    public sealed class SvgImageConverterExtension : MarkupExtension, IValueConverter
    {
        private static readonly HttpClient Client = new();

        public override object ProvideValue(IServiceProvider serviceProvider) => this;

        public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            using var stream = new MemoryStream(Client.GetByteArrayAsync(value.ToString()).GetAwaiter().GetResult());
            using var reader = new FileSvgReader(new WpfDrawingSettings(), false);
            return reader.Read(stream) is { } drawing ? new DrawingImage(drawing) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
