// Stands in for SkiaSharp.Views.WPF.SKElement and SkiaSharp.Views.Desktop.SKPaintSurfaceEventArgs (package SkiaSharp.Views.WPF, not served).
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SkiaSharp.Views.Desktop;

namespace SkiaSharp.Views.Desktop
{
    public class SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info) : EventArgs
    {
        public SKSurface Surface { get; } = surface;

        public SKImageInfo Info { get; } = info;
    }
}

namespace SkiaSharp.Views.WPF
{
    /// <summary>
    /// An element that paints through a Skia surface over a bitmap of its own size on each render.
    /// </summary>
    public class SKElement : FrameworkElement
    {
        public event EventHandler<SKPaintSurfaceEventArgs>? PaintSurface;

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            int width = (int)ActualWidth, height = (int)ActualHeight;
            if (width <= 0 || height <= 0)
            {
                return;
            }

            var info = new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul);
            var bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Pbgra32, null);
            bitmap.Lock();
            using (var surface = SKSurface.Create(info, bitmap.BackBuffer, bitmap.BackBufferStride))
            {
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
            }

            bitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
            bitmap.Unlock();
            drawingContext.DrawImage(bitmap, new Rect(0, 0, ActualWidth, ActualHeight));
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);
    }
}
