// Stands in for SkiaSharp.Skottie.Animation (package SkiaSharp.Skottie, whose only served version needs SkiaSharp 4). It reads a Lottie
// composition's header (frame rate, in/out frames, size) and keeps the seek position; it has no
// Lottie renderer, so Render draws nothing.
using System.Text.Json;

namespace SkiaSharp.Skottie;

[Flags]
public enum AnimationRenderFlags
{
    SkipTopLevelIsolation = 1,
    DisableTopLevelClipping = 2
}

public sealed class Animation : IDisposable
{
    private Animation(double fps, double inPoint, double outPoint, SKSize size)
    {
        Fps = fps;
        Duration = TimeSpan.FromSeconds(fps > 0 ? (outPoint - inPoint) / fps : 0);
        Size = size;
    }

    public double Fps { get; }

    public TimeSpan Duration { get; }

    public SKSize Size { get; }

    public TimeSpan Position { get; private set; }

    public static bool TryCreate(Stream stream, out Animation? animation)
    {
        animation = null;
        try
        {
            using var document = JsonDocument.Parse(stream);
            var root = document.RootElement;
            animation = new Animation(root.GetProperty("fr").GetDouble(), root.GetProperty("ip").GetDouble(), root.GetProperty("op").GetDouble(),
                new SKSize(root.GetProperty("w").GetSingle(), root.GetProperty("h").GetSingle()));
            return true;
        }
        catch (Exception e) when (e is JsonException or KeyNotFoundException or InvalidOperationException or FormatException)
        {
            return false;
        }
    }

    public void SeekFrameTime(TimeSpan time) => Position = time;

    public void Render(SKCanvas canvas, SKRect dst, AnimationRenderFlags flags = 0)
    {
    }

    public void Dispose()
    {
    }
}
