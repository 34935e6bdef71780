using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using SkiaSharp;
using SkiaSharp.Skottie;
using SkiaSharp.Views.Desktop;
using SkiaSharp.Views.WPF;

namespace RalsaFen.Animations.Controls;

public class LottiePlayer : SKElement, IDisposable
{
    public static readonly DependencyProperty AnimationOriginProperty = DependencyProperty.Register(nameof(AnimationOrigin), typeof(Origin), typeof(LottiePlayer), new PropertyMetadata(Origin.Resource, AnimationOriginChangedCallback));
    public static readonly DependencyProperty PlayerStateProperty = DependencyProperty.Register(nameof(PlayerState), typeof(PlayerState), typeof(LottiePlayer), new PropertyMetadata(PlayerState.Play, PlayerStateChangedCallback));
    public static readonly DependencyProperty RepeatCountProperty = DependencyProperty.Register(nameof(RepeatCount), typeof(RepeatCount), typeof(LottiePlayer), new PropertyMetadata(RepeatCount.Forever));
    public static readonly DependencyProperty ClipToCompositionProperty = DependencyProperty.Register(nameof(ClipToComposition), typeof(bool), typeof(LottiePlayer), new PropertyMetadata(true, (d, _) => ((LottiePlayer)d).InvalidateVisual()));

    public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(nameof(Source), typeof(string), typeof(LottiePlayer), new PropertyMetadata(null, SourceChangedCallback));

    /// <summary>
    /// The still image drawn when the animation is not: under reduced motion, or when no
    /// composition is loaded or it fails to render.
    /// </summary>
    public static readonly DependencyProperty FallbackSourceProperty = DependencyProperty.Register(nameof(FallbackSource), typeof(ImageSource), typeof(LottiePlayer), new PropertyMetadata(null, FallbackSourceChangedCallback));

    public static readonly DependencyProperty LoggerProperty = DependencyProperty.Register(nameof(Logger), typeof(ILogger), typeof(LottiePlayer), new PropertyMetadata(null));

    private const int EndlessPlays = -1;

    private static readonly SKPaint _fallbackPaint = new()
    {
        FilterQuality = SKFilterQuality.High,
        IsAntialias = true,
    };

    private readonly DispatcherTimer _timer;
    private readonly Stopwatch _watch = new();

    private Animation? _animation;
    private TimeSpan _duration;
    private bool _isReleased;
    private TimeSpan _position;
    private TimeSpan _segmentStart;
    private TimeSpan _segmentEnd;
    private bool _repeat;
    private int _playsLeft;
    private bool _resumeWhenShown;

    // The frame last drawn. The timer fires faster than a frame advances, so comparing it
    // with the frame at the new position keeps a repaint to once per frame.
    private long? _paintedFrame;

    // The fallback rasterized at the size it was last drawn at, kept until the element is
    // resized so it is not redone every frame.
    private SKBitmap? _fallback;
    private SKSizeI? _fallbackSize;

    private string? _loadedSource;
    private Origin? _loadedOrigin;
    private bool _isDisposed;

    public LottiePlayer()
    {
        _timer = new DispatcherTimer(DispatcherPriority.Render)
        {
            Interval = TimeSpan.FromMilliseconds(15),
        };

        _timer.Tick += TimerTick;

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
        IsVisibleChanged += OnIsVisibleChanged;
    }

    public event EventHandler? Completed;

    public string? Source
    {
        get => (string?)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public Origin AnimationOrigin
    {
        get => (Origin)GetValue(AnimationOriginProperty);
        set => SetValue(AnimationOriginProperty, value);
    }

    public PlayerState PlayerState
    {
        get => (PlayerState)GetValue(PlayerStateProperty);
        set => SetValue(PlayerStateProperty, value);
    }

    public RepeatCount RepeatCount
    {
        get => (RepeatCount)GetValue(RepeatCountProperty);
        set => SetValue(RepeatCountProperty, value);
    }

    public bool ClipToComposition
    {
        get => (bool)GetValue(ClipToCompositionProperty);
        set => SetValue(ClipToCompositionProperty, value);
    }

    public ImageSource? FallbackSource
    {
        get => (ImageSource?)GetValue(FallbackSourceProperty);
        set => SetValue(FallbackSourceProperty, value);
    }

    public ILogger? Logger
    {
        get => (ILogger?)GetValue(LoggerProperty);
        set => SetValue(LoggerProperty, value);
    }

    // Reduced motion follows the system's client area animation setting.
    private static bool IsReducedMotion => !SystemParameters.ClientAreaAnimation;

    public bool IsPlaying => _timer.IsEnabled;

    public TimeSpan Duration => _duration;

    /// <summary>The playback position as a fraction of the whole composition from 0 to 1.</summary>
    public double Progress => _duration == TimeSpan.Zero ? 0 : _position.TotalSeconds / _duration.TotalSeconds;

    /// <summary>A composition is loaded or has been released for resources and can yet be restored.</summary>
    private bool HasClip => _animation is not null || _isReleased;

    /// <summary>The composition may draw and its timer may run. It is neither released nor hidden.</summary>
    private bool CanAnimate => !_isReleased && IsVisible;

    /// <summary>Plays the clip from its start to its end or the repeat count.</summary>
    public void Play()
    {
        if (!HasClip)
        {
            return;
        }

        _repeat = true;
        // Forever maps to -1; any other count is how many times the clip plays through.
        _playsLeft = PlaysFor(RepeatCount);

        // A repeat count of zero plays nothing but still raises Completed, via HoldFirstFrame.
        if (_playsLeft == 0)
        {
            HoldFirstFrame();
            return;
        }

        StartSegment(TimeSpan.Zero, _duration);
    }

    /// <summary>Plays the part of the clip between two fractions of its length and stops there.</summary>
    public void Play(double fromProgress, double toProgress)
    {
        if (!HasClip)
        {
            return;
        }

        var seconds = _duration.TotalSeconds;
        var from = TimeSpan.FromSeconds(seconds * Math.Clamp(fromProgress, 0, 1));
        var to = TimeSpan.FromSeconds(seconds * Math.Clamp(toProgress, 0, 1));

        // Reversed bounds are swapped so the segment always runs forward; fractions outside 0 to 1
        // were clamped first.
        if (to < from)
        {
            (from, to) = (to, from);
        }

        _repeat = false;
        StartSegment(from, to);
    }

    public void Pause()
    {
        _timer.Stop();
        _watch.Stop();
        _resumeWhenShown = false;
    }

    public void Resume()
    {
        // A clip already at or past its segment end has nothing left to play, so resuming it does
        // nothing rather than restarting it.
        if (!HasClip || _timer.IsEnabled || _position >= _segmentEnd)
        {
            return;
        }

        // While hidden or released the timer must not run, so the request is kept and honoured by
        // ResumeIfShown.
        if (!CanAnimate)
        {
            _resumeWhenShown = true;
            return;
        }

        if (IsReducedMotion)
        {
            SettleWithoutMotion();
            return;
        }

        _watch.Start();
        _timer.Start();
    }

    public void Stop()
    {
        _timer.Stop();
        _watch.Reset();
        _resumeWhenShown = false;

        _position = TimeSpan.Zero;
        _segmentStart = TimeSpan.Zero;
        _segmentEnd = _duration;

        InvalidateVisual();
    }

    /// <summary>Moves to a fraction of the composition and stops there.</summary>
    public void Seek(double progress)
    {
        if (!HasClip)
        {
            return;
        }

        Pause();

        // With a 4 s clip, a progress of 0.25 lands at 1 s; the segment then starts there, so a
        // later Resume continues from this point.
        _position = TimeSpan.FromSeconds(_duration.TotalSeconds * Math.Clamp(progress, 0, 1));
        _segmentStart = _position;
        // The stopwatch is reset so the elapsed time counts from the new segment start rather than
        // the old one.
        _watch.Reset();

        InvalidateVisual();
    }

    public void Dispose()
    {
        if (_isDisposed)
        {
            return;
        }

        _isDisposed = true;
        Loaded -= OnLoaded;
        Unloaded -= OnUnloaded;
        IsVisibleChanged -= OnIsVisibleChanged;
        SystemParameters.StaticPropertyChanged -= OnSystemParametersChanged;

        _timer.Tick -= TimerTick;
        _timer.Stop();
        _watch.Stop();
        _animation?.Dispose();
        _animation = null;
        // Cleared so a disposed player is not mistaken for one waiting to restore its composition.
        _isReleased = false;

        DiscardFallback();
    }

    protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
        base.OnPaintSurface(e);

        var canvas = e.Surface.Canvas;
        canvas.Clear(SKColors.Transparent);
        // Cleared before drawing so that if the composition fails to render or is skipped, the
        // next tick repaints rather than matching a stale frame.
        _paintedFrame = null;

        // Reduced motion with an image set swaps the motion for that image, whether or not
        // the composition loaded.
        if (IsReducedMotion && FallbackSource is not null)
        {
            RenderFallback(canvas, e.Info);
            return;
        }

        if (_animation is not null && TryRenderAnimation(canvas, e.Info))
        {
            return;
        }

        RenderFallback(canvas, e.Info);
    }

    private bool TryRenderAnimation(SKCanvas canvas, SKImageInfo info)
    {
        try
        {
            _animation!.SeekFrameTime(_position);

            _animation.Render(
                canvas,
                ScaleToFit(info, _animation.Size.Width, _animation.Size.Height),
                ClipToComposition ? default : AnimationRenderFlags.DisableTopLevelClipping);

            // Recorded only after a successful render, so TimerTick compares against what is
            // actually on screen.
            _paintedFrame = FrameAt(_position);

            return true;
        }
        catch (Exception ex)
        {
            Logger?.LogError(ex, "Failed to render the Lottie composition; holding the fallback instead.");

            // The composition is dropped after a render failure, so later paints go straight to
            // the fallback; the tick handler also stops itself once the composition is null.
            _timer.Stop();
            _watch.Stop();
            _animation!.Dispose();
            _animation = null;

            return false;
        }
    }

    /// <summary>
    /// Draws the fallback fitted into the element, keeping its aspect ratio the same way the
    /// animation is fitted.
    /// </summary>
    private void RenderFallback(SKCanvas canvas, SKImageInfo info)
    {
        var source = FallbackSource;

        if (source is null)
        {
            return;
        }

        // The fallback's size in device-independent units sets its aspect ratio, fitted the same
        // way the composition is.
        var destination = ScaleToFit(info, (float)source.Width, (float)source.Height);
        var bitmap = GetFallbackBitmap(source, destination);

        if (bitmap is not null)
        {
            canvas.DrawBitmap(bitmap, destination, _fallbackPaint);
        }
    }

    private SKBitmap? GetFallbackBitmap(ImageSource source, SKRect destination)
    {
        var size = new SKSizeI(
            (int)Math.Ceiling(destination.Width),
            (int)Math.Ceiling(destination.Height));

        // Zero-sized targets cannot be rasterized, and after disposal nothing new is allocated.
        if (_isDisposed || size.Width <= 0 || size.Height <= 0)
        {
            return null;
        }

        // The cache key is the rounded-up pixel size, so only a resize re-rasterizes the image.
        if (_fallbackSize == size)
        {
            return _fallback;
        }

        DiscardFallback();

        _fallbackSize = size;
        _fallback = Rasterize(source, size);

        return _fallback;
    }

    /// <summary>
    /// Renders the WPF image into a pixel buffer SkiaSharp can read, since a WPF image cannot
    /// be drawn on a SkiaSharp canvas directly.
    /// </summary>
    private SKBitmap? Rasterize(ImageSource source, SKSizeI size)
    {
        try
        {
            var visual = new DrawingVisual();

            using (var context = visual.RenderOpen())
            {
                context.DrawImage(source, new Rect(0, 0, size.Width, size.Height));
            }

            // Pbgra32 at 96 DPI matches Skia's premultiplied Bgra8888 byte for byte and maps one
            // unit to one pixel, so the pixels copy straight across.
            var target = new RenderTargetBitmap(size.Width, size.Height, 96, 96, PixelFormats.Pbgra32);
            target.Render(visual);

            var bitmap = new SKBitmap(size.Width, size.Height, SKColorType.Bgra8888, SKAlphaType.Premul);
            target.CopyPixels(
                Int32Rect.Empty,
                bitmap.GetPixels(),
                bitmap.ByteCount,
                bitmap.RowBytes);

            return bitmap;
        }
        catch (Exception ex)
        {
            Logger?.LogError(ex, "Failed to rasterize the fallback image.");

            return null;
        }
    }

    private void DiscardFallback()
    {
        _fallback?.Dispose();
        _fallback = null;
        _fallbackSize = null;
    }

    /// <summary>
    /// The rectangle the content fits into, keeping its aspect ratio and centring it.
    /// </summary>
    private static SKRect ScaleToFit(SKImageInfo info, float contentWidth, float contentHeight)
    {
        // Content with no size stretches over the whole element instead of dividing by zero.
        if (contentWidth <= 0 || contentHeight <= 0)
        {
            return SKRect.Create(0, 0, info.Width, info.Height);
        }

        // The smaller ratio fits both sides: 200x100 content in a 100x100 element scales by 0.5 to
        // 100x50, placed 25 from the top.
        var scale = Math.Min(info.Width / contentWidth, info.Height / contentHeight);
        var width = contentWidth * scale;
        var height = contentHeight * scale;

        return SKRect.Create(
            (info.Width - width) / 2f,
            (info.Height - height) / 2f,
            width,
            height);
    }

    private static void SourceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((LottiePlayer)d).Load();
    }

    /// <summary>
    /// Swaps the still image, dropping the rasterized copy of the previous one.
    /// </summary>
    private static void FallbackSourceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var player = (LottiePlayer)d;

        player.DiscardFallback();
        player.InvalidateVisual();
    }

    private static void AnimationOriginChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((LottiePlayer)d).Load();
    }

    private static void PlayerStateChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((LottiePlayer)d).ApplyPlayerState((PlayerState)e.NewValue);
    }

    private void ApplyPlayerState(PlayerState state)
    {
        switch (state)
        {
            case PlayerState.Play:
                Play();
                break;
            case PlayerState.Pause:
                Pause();
                break;
            case PlayerState.Resume:
                Resume();
                break;
            case PlayerState.Stop:
                Stop();
                break;
            case PlayerState.SEEK_TO_END:
                Seek(1);
                break;
            case PlayerState.IDLE:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(state), state, null);
        }
    }

    /// <summary>
    /// Loads the source when it or the origin changes. The source is whatever locates it: a
    /// path for <c>Origin.File</c>, a pack URI for <c>Origin.Resource</c>. Whether it holds
    /// JSON or a dotLottie is told by the stream's header, not the suffix.
    /// </summary>
    private void Load()
    {
        if (_isDisposed)
        {
            return;
        }

        var source = Source;
        var origin = AnimationOrigin;

        // Setting the same source and origin again does not reload or restart the clip.
        if (_loadedSource == source && _loadedOrigin == origin)
        {
            return;
        }

        _loadedSource = source;
        _loadedOrigin = origin;

        // Stop runs before the composition is dropped, so the timer cannot tick against a disposed
        // composition.
        Stop();

        _animation?.Dispose();
        _animation = null;
        _isReleased = false;
        _duration = TimeSpan.Zero;

        // The designer never loads a composition; an empty source or failed load leaves only the
        // fallback to draw.
        var playWhenLoaded = !string.IsNullOrEmpty(source)
            && !DesignerProperties.GetIsInDesignMode(this)
            && TryLoadComposition(source, origin);

        if (!playWhenLoaded)
        {
            InvalidateVisual();
            return;
        }

        // Stop set the segment end while the duration was still zero, so it is set again from the
        // loaded duration.
        _segmentEnd = _duration;

        if (PlayerState is PlayerState.Play or PlayerState.Resume)
        {
            Play();
        }
        else
        {
            InvalidateVisual();
        }
    }

    private bool TryLoadComposition(string source, Origin origin)
    {
        using var stream = OpenComposition(source, origin);

        if (stream is null || !Animation.TryCreate(stream, out var animation))
        {
            return false;
        }

        _animation = animation;
        _duration = animation.Duration;

        if (animation.Fps > 0)
        {
            // The timer matches the frame rate; at 60 fps it ticks every 16.7 ms, replacing the 15
            // ms default.
            _timer.Interval = TimeSpan.FromSeconds(1 / animation.Fps);
        }

        return true;
    }

    /// <summary>
    /// Gives a composition's memory back while the element waits out of the visual tree, such as
    /// in a <c>System.Windows.Controls.TabControl</c>. Restored when the element returns.
    /// </summary>
    private void ReleaseComposition()
    {
        if (_animation is not null)
        {
            _animation.Dispose();
            _animation = null;
            // The flag keeps HasClip true, so Play, Seek and Resume still act on the clip while it
            // is released.
            _isReleased = true;
        }

        DiscardFallback();
    }

    private void RestoreComposition()
    {
        _isReleased = false;

        // Nothing loaded before has nothing to reload.
        if (_loadedSource is null || _loadedOrigin is not { } origin)
        {
            return;
        }

        if (!TryLoadComposition(_loadedSource, origin))
        {
            // A failed reload leaves no composition and zero duration, so the fallback is drawn
            // and Progress reports 0.
            _duration = TimeSpan.Zero;
        }

        InvalidateVisual();
    }

    /// <summary>
    /// Opens the source and, when it holds a dotLottie, takes the composition out of it.
    /// </summary>
    private Stream? OpenComposition(string source, Origin origin)
    {
        var stream = OpenSource(source, origin);

        if (stream is null)
        {
            return null;
        }

        if (!IsDotLottie(stream))
        {
            return stream;
        }

        // The archive stream is disposed once the JSON is copied into memory; the copy is what is
        // returned.
        using (stream)
        {
            return ExtractComposition(stream);
        }
    }

    /// <summary>
    /// Whether the stream starts with a ZIP local header. Read from the bytes rather than the
    /// suffix, since the suffix may not match the content.
    /// </summary>
    private static bool IsDotLottie(Stream stream)
    {
        // A stream that cannot seek cannot be rewound after the header is read, so it is treated
        // as plain JSON.
        if (!stream.CanSeek)
        {
            return false;
        }

        ReadOnlySpan<byte> header = "PK\x03\x04"u8;
        var start = stream.Position;
        Span<byte> buffer = stackalloc byte[header.Length];
        var read = stream.ReadAtLeast(buffer, buffer.Length, throwOnEndOfStream: false);
        // The position is restored so the caller reads the stream from where it began, whether or
        // not the header matched.
        stream.Position = start;

        return read == buffer.Length && buffer.SequenceEqual(header);
    }

    /// <summary>
    /// Takes the composition out of an open dotLottie archive: the animation the manifest names
    /// first, otherwise the first JSON entry other than the manifest.
    /// </summary>
    private Stream? ExtractComposition(Stream stream)
    {
        try
        {
            using var archive = new ZipArchive(stream, ZipArchiveMode.Read);

            var entry = FindAnimation(archive);

            if (entry is null)
            {
                return null;
            }

            var json = new MemoryStream();

            using (var entryStream = entry.Open())
            {
                entryStream.CopyTo(json);
            }

            // Rewound so the caller reads the copied JSON from its start.
            json.Position = 0;

            return json;
        }
        catch (Exception ex) when (ex is InvalidDataException or IOException)
        {
            // A renamed file may pass the header check but not be a valid archive.
            Logger?.LogError(ex, "Failed to read the dotLottie archive.");

            return null;
        }
    }

    private ZipArchiveEntry? FindAnimation(ZipArchive archive)
    {
        // Any JSON entry other than the manifest counts as a composition.
        bool IsComposition(ZipArchiveEntry entry) =>
            entry.FullName.EndsWith(".json", StringComparison.OrdinalIgnoreCase) &&
            !entry.FullName.Equals("manifest.json", StringComparison.OrdinalIgnoreCase);

        var named = ReadFirstAnimationId(archive) is { } id
            ? archive.GetEntry($"animations/{id}.json")
            : null;

        // A manifest id whose file is missing falls back to the first JSON entry rather than
        // failing.
        return named ?? archive.Entries.FirstOrDefault(IsComposition);
    }

    /// <summary>
    /// The id of the first animation in the manifest, or null when there is none.
    /// </summary>
    private string? ReadFirstAnimationId(ZipArchive archive)
    {
        var manifest = archive.GetEntry("manifest.json");

        if (manifest is null)
        {
            return null;
        }

        try
        {
            using var stream = manifest.Open();
            using var document = JsonDocument.Parse(stream);

            if (document.RootElement.ValueKind != JsonValueKind.Object ||
                !document.RootElement.TryGetProperty("animations", out var animations) ||
                animations.ValueKind != JsonValueKind.Array)
            {
                return null;
            }

            foreach (var candidate in animations.EnumerateArray())
            {
                if (candidate.ValueKind == JsonValueKind.Object &&
                    candidate.TryGetProperty("id", out var id) &&
                    id.ValueKind == JsonValueKind.String)
                {
                    // Only the first well-formed entry counts; entries without a string id are
                    // skipped.
                    return id.GetString();
                }
            }

            return null;
        }
        catch (Exception ex) when (ex is JsonException or InvalidDataException)
        {
            Logger?.LogError(ex, "Failed to parse the dotLottie manifest.");

            return null;
        }
    }

    private Stream? OpenSource(string source, Origin origin) => origin switch
    {
        Origin.Resource => OpenResource(source),
        Origin.File => OpenFile(source),
        _ => throw new ArgumentOutOfRangeException(nameof(origin), origin, null),
    };

    private Stream? OpenFile(string source)
    {
        try
        {
            return File.OpenRead(source);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or ArgumentException or NotSupportedException)
        {
            // Only the exception type is logged, which keeps the path out of the log.
            Logger?.LogError("Failed to open the Lottie file ({exceptionType}).", ex.GetType().Name);

            return null;
        }
    }

    private Stream? OpenResource(string source)
    {
        if (!Uri.TryCreate(source, UriKind.RelativeOrAbsolute, out var uri))
        {
            Logger?.LogError("Failed to open the Lottie resource: the source is not a valid URI.");

            return null;
        }

        try
        {
            // A resource that does not exist gives null rather than throwing.
            return Application.GetResourceStream(uri)?.Stream;
        }
        catch (Exception ex) when (ex is IOException or ArgumentException or NotSupportedException or InvalidOperationException or UriFormatException)
        {
            Logger?.LogError(ex, "Failed to open the Lottie resource.");

            return null;
        }
    }

    private static int PlaysFor(RepeatCount repeatCount) =>
        repeatCount.IsForever ? EndlessPlays : repeatCount.Count;

    /// <summary>
    /// With a repeat count of zero there is nothing to play: the element holds its first frame
    /// and still announces completion, so anything waiting on it goes on.
    /// </summary>
    private void HoldFirstFrame()
    {
        _timer.Stop();
        _watch.Reset();
        _position = TimeSpan.Zero;
        _segmentStart = TimeSpan.Zero;
        _segmentEnd = TimeSpan.Zero;

        InvalidateVisual();
        PostCompleted();
    }

    private void StartSegment(TimeSpan from, TimeSpan to)
    {
        _segmentStart = from;
        _segmentEnd = to;
        _position = from;

        if (IsReducedMotion)
        {
            SettleWithoutMotion();
            return;
        }

        if (!CanAnimate)
        {
            // Holding the flag lets the clip start when the element is shown again rather
            // than losing its segment.
            _watch.Reset();
            _resumeWhenShown = true;
            return;
        }

        _watch.Restart();
        _timer.Start();
        InvalidateVisual();
    }

    /// <summary>
    /// Settles without motion. A clip that repeats endlessly holds its starting frame and never
    /// announces completion; any other clip settles at its end and announces it.
    /// </summary>
    private void SettleWithoutMotion()
    {
        _timer.Stop();
        _watch.Reset();

        // Only an endless full-clip play holds still; a segment play or a counted repeat ends at
        // its segment end and completes.
        var endless = _repeat && _playsLeft < 0;
        _position = endless ? _segmentStart : _segmentEnd;

        InvalidateVisual();

        if (endless)
        {
            return;
        }

        PostCompleted();
    }

    /// <summary>
    /// Announces the end of a clip on a later dispatcher cycle, so consumers chaining a clip
    /// from the event never start it inside this call. Skipped once the element is disposed.
    /// </summary>
    private void PostCompleted()
    {
        Dispatcher.BeginInvoke(
            DispatcherPriority.Normal,
            () =>
            {
                if (!_isDisposed)
                {
                    Completed?.Invoke(this, EventArgs.Empty);
                }
            });
    }

    private void ApplyMotionPreference()
    {
        if (IsReducedMotion)
        {
            // A running composition settles without motion; otherwise a repaint shows the
            // fallback where one is set.
            if (IsPlaying)
            {
                SettleWithoutMotion();
            }
            else
            {
                InvalidateVisual();
            }

            return;
        }

        // The asset is still bound to its player state after settling, so turning the
        // preference off restarts the clip instead of leaving a static frame on screen.
        if (!IsPlaying && PlayerState is PlayerState.Play or PlayerState.Resume)
        {
            Play();
        }
        else
        {
            InvalidateVisual();
        }
    }

    private void OnSystemParametersChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(SystemParameters.ClientAreaAnimation))
        {
            return;
        }

        // The change can arrive off the dispatcher's usual path; the motion preference is applied
        // on a later dispatcher cycle.
        Dispatcher.BeginInvoke(DispatcherPriority.Normal, ApplyMotionPreference);
    }

    private void TimerTick(object? sender, EventArgs e)
    {
        if (_animation is null)
        {
            _timer.Stop();
            return;
        }

        // Position is the segment start plus the stopwatch's elapsed time, not a sum of tick
        // intervals, so late or skipped ticks never make playback drift; the stopwatch is reset or
        // restarted whenever the segment start moves.
        _position = _segmentStart + _watch.Elapsed;

        if (_position < _segmentEnd)
        {
            // A repaint every tick would re-rasterize several times over within a single
            // frame, so it is done only when the frame itself has changed.
            var frame = FrameAt(_position);

            // A null frame means the composition reports no frame rate, so there is nothing to
            // compare against and every tick repaints.
            if (frame is null || frame != _paintedFrame)
            {
                InvalidateVisual();
            }

            return;
        }

        // A negative count plays endlessly and short-circuits before the decrement; otherwise the
        // count drops by one at each segment end and the clip loops only while plays remain. With
        // a count of 3, the ends seen with 2 and 1 left loop, and the third end completes.
        if (_repeat && (_playsLeft < 0 || (_playsLeft > 0 && --_playsLeft > 0)))
        {
            _watch.Restart();
            _position = _segmentStart;
            InvalidateVisual();
            return;
        }

        _timer.Stop();
        _watch.Stop();
        _position = _segmentEnd;
        InvalidateVisual();

        // Unlike the deferred announcements elsewhere, completion here is raised directly from the
        // tick, after the timer has stopped and the position has settled at the segment end.
        Completed?.Invoke(this, EventArgs.Empty);
    }

    private long? FrameAt(TimeSpan position)
    {
        var animation = _animation;

        // The frame index is the floor of seconds times the frame rate; at 30 fps, 0.51 s is frame
        // 15, and so is 0.52 s, so no repaint follows.
        return animation is { Fps: > 0 }
            ? (long)Math.Floor(position.TotalSeconds * animation.Fps)
            : null;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Unsubscribing before subscribing keeps a single handler when the element is loaded more
        // than once, since the static event would otherwise hold one per load.
        SystemParameters.StaticPropertyChanged -= OnSystemParametersChanged;
        SystemParameters.StaticPropertyChanged += OnSystemParametersChanged;

        // Only a composition dropped by an unload is reloaded; one that failed to load or render
        // stays gone.
        if (_isReleased)
        {
            RestoreComposition();
        }

        ResumeIfShown();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        // The static event outlives the element, so it is detached here or the handler keeps this
        // element reachable.
        SystemParameters.StaticPropertyChanged -= OnSystemParametersChanged;

        // Playback is suspended before the composition is released, so the resume flag reflects
        // what was running and the timer never ticks against a disposed composition.
        SuspendPlayback();
        ReleaseComposition();
    }

    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if ((bool)e.NewValue)
        {
            ResumeIfShown();
        }
        else
        {
            SuspendPlayback();
        }
    }

    private void SuspendPlayback()
    {
        // Pause clears the resume flag, so whether playback was running or already waiting to
        // start is captured first and put back afterwards.
        var interrupted = IsPlaying || _resumeWhenShown;

        Pause();

        _resumeWhenShown = interrupted;
    }

    private void ResumeIfShown()
    {
        if (!_resumeWhenShown || !IsLoaded || !IsVisible)
        {
            return;
        }

        _resumeWhenShown = false;
        Resume();
    }
}
