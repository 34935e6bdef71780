using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

/// <summary>
/// Displays an image downloaded from a remote HTTP or HTTPS URL.
/// A fallback image is displayed while the remote image is loading and when loading fails.
/// </summary>
public sealed class RemoteImage : Image
{
    /// <summary>
    /// Shared by every instance that has no HttpClient set, and created only on the first download
    /// that needs it.
    /// </summary>
    private static readonly Lazy<HttpClient> DefaultHttpClient = new(static () => new HttpClient());

    /// <summary>
    /// DependencyProperty for <see cref="ImageUrl"/>.
    /// </summary>
    public static readonly DependencyProperty ImageUrlProperty = DependencyProperty.Register(
        nameof(ImageUrl),
        typeof(string),
        typeof(RemoteImage),
        new PropertyMetadata(string.Empty, OnImageUrlChanged));

    /// <summary>
    /// DependencyProperty for <see cref="ImageConverter"/>.
    /// </summary>
    public static readonly DependencyProperty ImageConverterProperty = DependencyProperty.Register(
        nameof(ImageConverter),
        typeof(IValueConverter),
        typeof(RemoteImage),
        new PropertyMetadata(null));

    /// <summary>
    /// DependencyProperty for <see cref="FallbackImageSource"/>.
    /// </summary>
    public static readonly DependencyProperty FallbackImageSourceProperty = DependencyProperty.Register(
        nameof(FallbackImageSource),
        typeof(ImageSource),
        typeof(RemoteImage),
        new PropertyMetadata(null, OnFallbackImageSourceChanged));

    /// <summary>
    /// DependencyProperty for <see cref="HttpClient"/>.
    /// </summary>
    public static readonly DependencyProperty HttpClientProperty = DependencyProperty.Register(
        nameof(HttpClient),
        typeof(HttpClient),
        typeof(RemoteImage),
        new PropertyMetadata(null));

    /// <summary>
    /// DependencyProperty for <see cref="Log"/>.
    /// </summary>
    public static readonly DependencyProperty LogProperty = DependencyProperty.Register(
        nameof(Log),
        typeof(Action<string>),
        typeof(RemoteImage),
        new PropertyMetadata(null));

    private CancellationTokenSource? _loadCancellation;
    private bool _isShowingFallback;

    /// <summary>
    /// The default style is looked up by this type, so the theme must define a style keyed to
    /// RemoteImage.
    /// </summary>
    static RemoteImage()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(RemoteImage), new FrameworkPropertyMetadata(typeof(RemoteImage)));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RemoteImage"/> class.
    /// </summary>
    public RemoteImage()
    {
        RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    /// <summary>
    /// Gets or sets the absolute HTTP or HTTPS URL of the image.
    /// Relative URLs are not supported for remote downloads.
    /// </summary>
    public string ImageUrl
    {
        get => (string)GetValue(ImageUrlProperty);
        set => SetValue(ImageUrlProperty, value);
    }

    /// <summary>
    /// Gets or sets an optional converter used to convert the downloaded stream into an
    /// <see cref="ImageSource"/>. If not set, a cached <see cref="BitmapImage"/> is created.
    /// </summary>
    public IValueConverter? ImageConverter
    {
        get => (IValueConverter?)GetValue(ImageConverterProperty);
        set => SetValue(ImageConverterProperty, value);
    }

    /// <summary>
    /// Gets or sets the image displayed while the remote image is loading or if loading fails.
    /// </summary>
    public ImageSource? FallbackImageSource
    {
        get => (ImageSource?)GetValue(FallbackImageSourceProperty);
        set => SetValue(FallbackImageSourceProperty, value);
    }

    /// <summary>
    /// Gets or sets the optional <see cref="HttpClient"/> that will be used to download the image.
    /// </summary>
    public HttpClient? HttpClient
    {
        get => (HttpClient?)GetValue(HttpClientProperty);
        set => SetValue(HttpClientProperty, value);
    }

    /// <summary>
    /// Gets or sets an optional logging callback for image loading problems.
    /// </summary>
    public Action<string>? Log
    {
        get => (Action<string>?)GetValue(LogProperty);
        set => SetValue(LogProperty, value);
    }

    private static void OnImageUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((RemoteImage)d).ReloadImage();
    }

    private static void OnFallbackImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The fallback is swapped only while it is on screen, so a new fallback never replaces an
        // image that has already loaded.
        if (d is RemoteImage { _isShowingFallback: true } image)
        {
            image.SetFallbackSource("Fallback image changed while fallback was displayed.");
        }
    }

    /// <summary>
    /// Each Loaded event starts a fresh download, because Unloaded cancels the pending one.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ReloadImage();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        CancelPendingLoad();
    }

    /// <summary>
    /// Any load still running is cancelled first, so a slow earlier download can never overwrite
    /// the image for a newer URL.
    /// </summary>
    private void ReloadImage()
    {
        CancelPendingLoad();
        SetFallbackSource("Displaying fallback while the image loads.");

        // Each load gets its own token source, and the token is taken before the await, so
        // CancelPendingLoad can always cancel exactly this run.
        var cancellationTokenSource = new CancellationTokenSource();
        _loadCancellation = cancellationTokenSource;
        ActionsUtilities.RunSafeAsync(LoadImageAsync(ImageUrl, cancellationTokenSource.Token));
    }

    /// <summary>
    /// This is safe to call repeatedly, because the field is nulled after the first call disposes
    /// the source.
    /// </summary>
    private void CancelPendingLoad()
    {
        _loadCancellation?.Cancel();
        _loadCancellation?.Dispose();
        _loadCancellation = null;
    }

    private async Task LoadImageAsync(string url, CancellationToken token)
    {
        // An empty or relative URL never reaches the client, so the fallback set by ReloadImage
        // stays in place.
        if (string.IsNullOrWhiteSpace(url) || !Uri.IsWellFormedUriString(url, UriKind.Absolute))
        {
            Write($"RemoteImage: provided url '{url}' is not valid. Keeping fallback.");
            return;
        }

        try
        {
            var client = HttpClient ?? DefaultHttpClient.Value;
            // ConfigureAwait(true) resumes on the UI thread, which is required because Source and
            // _isShowingFallback are set after this await.
            byte[] imageBytes = await client.GetByteArrayAsync(url, token).ConfigureAwait(true);
            // The token is checked again because cancellation can arrive after the bytes are
            // received, and the newer load must win.
            token.ThrowIfCancellationRequested();

            var imageSource = CreateImageSource(imageBytes);
            if (imageSource is null)
            {
                Write($"RemoteImage: content from '{url}' could not be decoded. Keeping fallback.");
                return;
            }

            Source = imageSource;
            _isShowingFallback = false;
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested)
        {
            // The UI stopped observing this image, so there is nothing left to display.
        }
        catch (Exception exception)
        {
            Write($"RemoteImage: failed to download image from '{url}'. Keeping fallback. Exception: {exception}");
        }
    }

    private ImageSource? CreateImageSource(byte[] bytes)
    {
        using var stream = new MemoryStream(bytes);

        if (ImageConverter is not null)
        {
            // The converter receives the stream, which is disposed after this returns, so it must
            // read all the data before returning.
            return ImageConverter.Convert(stream, typeof(ImageSource), null, CultureInfo.InvariantCulture) as ImageSource;
        }

        var bitmap = new BitmapImage();
        bitmap.BeginInit();
        // OnLoad decodes the whole stream inside EndInit, so the MemoryStream can be disposed when
        // this method returns.
        bitmap.CacheOption = BitmapCacheOption.OnLoad;
        bitmap.StreamSource = stream;
        bitmap.EndInit();
        // Freezing makes the bitmap read-only, so it can be shared without further changes.
        bitmap.Freeze();

        return bitmap;
    }

    private void SetFallbackSource(string reason)
    {
        Write($"RemoteImage using fallback. {reason}");
        Source = FallbackImageSource;
        _isShowingFallback = true;
    }

    private void Write(string message)
    {
        Log?.Invoke(message);
    }
}
