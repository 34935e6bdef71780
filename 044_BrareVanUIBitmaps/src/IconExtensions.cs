/*
 * Turns a file path into a WPF BitmapFrame image. PNG files are drawn onto a 20x20 canvas filled
 * with the system window glass color. Other files use the icon associated with them. Both paths
 * end in BitmapToBitmapFrame, which passes the GDI+ bitmap through an in-memory PNG.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using D = System.Drawing;
using W = System.Windows.Media;

namespace BrareVan.UI.Bitmaps;

public static class IconExtensions
{
    private static readonly D.Size PngCanvasSize = new(20, 20);

    public static BitmapFrame? ImagePathToBitmap(this string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return null;
        }

        // The comparison is case-sensitive, so ".PNG" takes the associated-icon path.
        if (Path.GetExtension(fileName) == ".png")
        {
            return ExtractPngBitmapFrame(fileName);
        }

        using var icon = D.Icon.ExtractAssociatedIcon(fileName);
        if (icon is null)
        {
            return null;
        }

        using var bitmap = icon.ToBitmap();
        return BitmapToBitmapFrame(bitmap);
    }

    private static BitmapFrame? ExtractPngBitmapFrame(string fileName)
    {
        var color = SystemParameters.WindowGlassBrush;
        using var image = D.Image.FromFile(fileName);
        // The 24-bit format has no alpha, so transparent PNG pixels show the fill color.
        using var bitmap = new D.Bitmap(PngCanvasSize.Width, PngCanvasSize.Height, D.Imaging.PixelFormat.Format24bppRgb);
        return BitmapToGraphics(bitmap, color, image);
    }

    private static BitmapFrame BitmapToGraphics(D.Bitmap bitmap, W.Brush color, D.Image image)
    {
        using var graphics = D.Graphics.FromImage(bitmap);
        using D.Brush solidBrush = new D.SolidBrush((D.Color)new D.ColorConverter().ConvertFromString(new W.BrushConverter().ConvertToString(color)));
        // The WPF brush reaches GDI+ through its string form. The fill comes before drawing so
        // transparent areas blend onto it.
        graphics.FillRectangle(solidBrush, new D.Rectangle(new D.Point(0, 0), PngCanvasSize));
        // Scales any source size to the canvas.
        graphics.DrawImage(image, 0, 0, bitmap.Width, bitmap.Height);

        return BitmapToBitmapFrame(bitmap);
    }

    private static BitmapFrame BitmapToBitmapFrame(D.Bitmap bitmap)
    {
        using var memoryStream = new MemoryStream();
        bitmap.Save(memoryStream, ImageFormat.Png);
        // Save leaves the position at the end, so decoding must start from the beginning.
        memoryStream.Seek(0, SeekOrigin.Begin);
        // OnLoad decodes the whole stream now, so the stream can be disposed after return.
        var frame = BitmapFrame.Create(memoryStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        if (frame.CanFreeze)
        {
            frame.Freeze();
        }
        return frame;
    }
}
