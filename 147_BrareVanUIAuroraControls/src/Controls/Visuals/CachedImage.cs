using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

/// <summary>
/// Represents a control with a cached image.
/// </summary>
public sealed class CachedImage : Image
{
    private const double DefaultCacheDurationInDays = 1d;

    private const int DefaultDeleteFileRetryDelayInSeconds = 15;

    /// <summary>
    /// Safe Input Output Lock
    /// </summary>
    private static readonly object SafeInputOutputLock = new();

    /// <summary>
    /// Identifies the <see cref="ImageUrl"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ImageUrlProperty = DependencyProperty.Register(
        nameof(ImageUrl),
        typeof(string),
        typeof(CachedImage),
        new PropertyMetadata(string.Empty, ImageUrlPropertyChangedCallback));

    /// <summary>
    /// Identifies the <see cref="ImageConverter"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ImageConverterProperty = DependencyProperty.Register(
        nameof(ImageConverter),
        typeof(IValueConverter),
        typeof(CachedImage),
        new PropertyMetadata(null));

    /// <summary>
    /// Identifies the <see cref="FallbackImageSource"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty FallbackImageSourceProperty = DependencyProperty.Register(
        nameof(FallbackImageSource),
        typeof(ImageSource),
        typeof(CachedImage),
        new PropertyMetadata(null, OnFallbackImageSourcePropertyChanged));

    /// <summary>
    /// Identifies the <see cref="UserAgent"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty UserAgentProperty = DependencyProperty.Register(
            nameof(UserAgent),
            typeof(string),
            typeof(CachedImage),
            new PropertyMetadata("User-Agent: Other"));

    /// <summary>
    /// Identifies the <see cref="CachePath"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty CachePathProperty = DependencyProperty.Register(
        nameof(CachePath),
        typeof(string),
        typeof(CachedImage),
        new PropertyMetadata(GetDefaultCacheDirectory()));

    /// <summary>
    ///  Identifies the <see cref="WasCacheUpdated"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty WasCacheUpdatedProperty = DependencyProperty.Register(
       nameof(WasCacheUpdated),
       typeof(bool),
       typeof(CachedImage),
       new PropertyMetadata(false));

    /// <summary>
    /// Identifies the <see cref="CacheDuration"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty CacheDurationProperty = DependencyProperty.Register(
        nameof(CacheDuration),
        typeof(TimeSpan),
        typeof(CachedImage),
        new PropertyMetadata(TimeSpan.FromDays(DefaultCacheDurationInDays)));

    private string _cachedImagePath = string.Empty;

    static CachedImage()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CachedImage), new FrameworkPropertyMetadata(typeof(CachedImage)));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CachedImage"/> class.
    /// </summary>
    public CachedImage()
    {
        Loaded += OnLoaded;
    }

    /// <summary>
    /// ImageUrlPropertyChangedCallback
    /// </summary>
    /// <param name="d">The <see cref="DependencyObject"/> that hosts a property.</param>
    /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> that holds information about the property change.</param>
    private static void ImageUrlPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The URL change only triggers a reload once the control is loaded or a first image has
        // been resolved; before that, OnLoaded performs the initial load, so setting ImageUrl in
        // XAML does not start a second download.
        if (d is CachedImage cachedImage && (cachedImage.IsLoaded || !string.IsNullOrWhiteSpace(cachedImage._cachedImagePath)))
        {
            DownloadAndSetImage(cachedImage, cachedImage.ImageUrl);
        }
    }

    /// <summary>
    /// OnFallbackImageSourcePropertyChanged
    /// </summary>
    /// <param name="d">The <see cref="DependencyObject"/> that hosts a property.</param>
    /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> that holds information about the property change.</param>
    private static void OnFallbackImageSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CachedImage cachedImage)
        {
            // Unlike a URL change, a fallback change always reloads, so a new fallback is shown
            // immediately when the current URL is invalid or failed.
            DownloadAndSetImage(cachedImage, cachedImage.ImageUrl);
        }
    }

    /// <summary>
    /// SetFallbackSource with a message describing the reason
    /// </summary>
    /// <param name="logMessage">log message</param>
    /// <param name="cachedImage">cached image</param>
    private static void SetFallbackSource(string logMessage, CachedImage cachedImage)
    {
        SetFallbackSource(cachedImage);
    }

    /// <summary>
    /// Downloads the image and sets it to the specified <see cref="CachedImage"/> control.
    /// </summary>
    /// <param name="cachedImageControl">The <see cref="CachedImage"/> control to set the image.</param>
    /// <param name="url">The URL of the image to download.</param>
    private static void DownloadAndSetImage(CachedImage cachedImageControl, string url)
    {
        // Reset on every attempt; only a successful move of a freshly downloaded file sets it back
        // to true, so a cache hit leaves it false.
        cachedImageControl.WasCacheUpdated = false;

        // Relative or malformed URLs never reach the network or the file system; they show the
        // fallback directly.
        if (string.IsNullOrWhiteSpace(url) || !Uri.IsWellFormedUriString(url, UriKind.Absolute))
        {
            SetFallbackSource($"Provided url {url} is not valid.", cachedImageControl);

            return;
        }

        var uri = new Uri(url);
        var localFile = Path.Combine(
            cachedImageControl.CachePath,
            Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url))) + Path.GetExtension(uri.Segments[^1]));
        // Downloads go to a unique temporary name first, so a partial or failed download never
        // appears under the cache name that File.Exists checks.
        var tempFile = Path.Combine(cachedImageControl.CachePath, Guid.NewGuid().ToString());

        // A URL whose last segment has no extension, such as one ending in "/", is treated as not
        // cacheable and shows the fallback.
        if (!Path.HasExtension(localFile))
        {
            SetFallbackSource($"Destination {localFile} is not a valid file.", cachedImageControl);

            return;
        }

        // Expired files are deleted before the existence check, so an expired entry falls through
        // to a fresh download instead of being shown.
        cachedImageControl.InvalidateCacheFile(localFile);

        if (File.Exists(localFile))
        {
            HandleCachedFileExists(localFile, cachedImageControl);
            return;
        }

        try
        {
            StartDownloading(uri, tempFile, localFile, cachedImageControl);
        }
        catch (Exception)
        {
            SetFallbackSource(cachedImageControl);
        }
    }

    /// <summary>
    /// Start Downloading
    /// </summary>
    /// <param name="uri">url</param>
    /// <param name="tempFile">temporary file</param>
    /// <param name="localFile">local file</param>
    /// <param name="cachedImageControl">cached image control</param>
    private static void StartDownloading(Uri uri, string tempFile, string localFile, CachedImage cachedImageControl)
    {
        // The directory must exist before DownloadFileAsync writes the temporary file into it.
        CreateCacheDirectory(cachedImageControl);

        var webClient = new WebClient();
        // Headers.Add(string) expects a single "Name: value" line, which is why the default
        // UserAgent value includes the "User-Agent:" prefix.
        webClient.Headers.Add(cachedImageControl.UserAgent);
        webClient.DownloadFileCompleted += OnDownloadCompleted;

        // This call returns immediately; the completion handler runs later, and any failure that
        // occurs before that point is caught in DownloadAndSetImage.
        webClient.DownloadFileAsync(uri, tempFile);

        void OnDownloadCompleted(object source, AsyncCompletedEventArgs args)
        {
            try
            {
                if (args.Error != null)
                {
                    HandleDownloadError(tempFile, localFile, cachedImageControl);
                    return;
                }

                // Another control requesting the same URL may have finished first; in that case
                // the cached file is shown and this temporary file is deleted.
                if (File.Exists(localFile))
                {
                    // localFile already exist
                    DeleteFile(tempFile);
                    HandleCachedFileExists(localFile, cachedImageControl);
                    return;
                }

                HandleDownloadSuccess(tempFile, localFile, cachedImageControl);
            }
            catch (Exception ex)
            {
                HandleDownloadSuccessProcessingException(uri.ToString(), tempFile, localFile, cachedImageControl, ex);
            }
            finally
            {
                // The handler is unsubscribed after every outcome so the WebClient keeps no
                // reference to the control after completion.
                webClient.DownloadFileCompleted -= OnDownloadCompleted;
            }
        }
    }

    /// <summary>
    /// Handles the case where the file already exists in the cache.
    /// </summary>
    /// <param name="localFile">The path of the cached file.</param>
    /// <param name="cachedImageControl">The <see cref="CachedImage"/> control.</param>
    private static void HandleCachedFileExists(string localFile, CachedImage cachedImageControl)
    {
        SafeSetSource(cachedImageControl, localFile);
        // Setting this path also lets ImageUrl changes trigger a reload while the control is not loaded.
        cachedImageControl._cachedImagePath = localFile;
    }

    /// <summary>
    /// Creates the cache directory if it does not exist.
    /// </summary>
    /// <param name="cachedImageControl">The <see cref="CachedImage"/> control.</param>
    private static void CreateCacheDirectory(CachedImage cachedImageControl)
    {
        lock (SafeInputOutputLock)
        {
            Directory.CreateDirectory(cachedImageControl.CachePath);
        }
    }

    /// <summary>
    /// Handles the scenario of receiving an error during the downloading or caching process
    /// </summary>
    /// <param name="tempFile">The temporary file path.</param>
    /// <param name="localFile">The local file path.</param>
    /// <param name="cachedImageControl">The cached image control.</param>
    private static void HandleDownloadError(string tempFile, string localFile, CachedImage cachedImageControl)
    {
        DeleteFile(tempFile);
        // The local file is deleted as well, so a failed attempt never leaves a cache entry that
        // would be served next time.
        DeleteFile(localFile);
        SetFallbackSource(cachedImageControl);
    }

    /// <summary>
    /// Handles the scenario of an exception during the downloading or caching process
    /// </summary>
    /// <param name="url">The URL.</param>
    /// <param name="tempFile">The temporary file path.</param>
    /// <param name="localFile">The local file path.</param>
    /// <param name="cachedImageControl">The cached image control.</param>
    /// <param name="ex">The exception.</param>
    private static void HandleDownloadSuccessProcessingException(
        string url,
        string tempFile,
        string localFile,
        CachedImage cachedImageControl,
        Exception ex)
    {
        DeleteFile(tempFile);
        DeleteFile(localFile);
        SetFallbackSource(cachedImageControl);
    }

    /// <summary>
    /// Handles the scenario of a successful download.
    /// </summary>
    /// <param name="tempFile">The temporary file path.</param>
    /// <param name="localFile">The local file path.</param>
    /// <param name="cachedImageControl">The cached image control.</param>
    private static void HandleDownloadSuccess(
        string tempFile,
        string localFile,
        CachedImage cachedImageControl)
    {
        lock (SafeInputOutputLock)
        {
            // The move happens under the shared lock, so it cannot interleave with the expiry
            // check or the deletes performed by other controls.
            File.Move(tempFile, localFile);
            cachedImageControl._cachedImagePath = localFile;
            cachedImageControl.WasCacheUpdated = true;

            SafeSetSource(cachedImageControl, localFile);
        }
    }

    /// <summary>
    /// Retrieves the default cache directory path for storing cached images.
    /// </summary>
    /// <returns>The default cache directory path for storing cached images.</returns>
    private static string GetDefaultCacheDirectory()
    {
        // The default cache directory is computed once, when the static property metadata is
        // created. The main window title is used if one already exists; otherwise the entry
        // assembly name is used.
        var applicationName = Application.Current?.MainWindow?.Title;
        
        var localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        var appName = string.IsNullOrWhiteSpace(applicationName)
            ? Assembly.GetEntryAssembly()?.GetName().Name
            : applicationName;

        // If neither name is available, the cache goes directly under
        // LocalApplicationData\ImageCache.
        return Path.Combine(localAppDataPath, appName?.Trim() ?? string.Empty, "ImageCache");
    }

    /// <summary>
    /// Safely set source
    /// </summary>
    /// <param name="cachedImage">image</param>
    /// <param name="path">path to the image</param>
    private static void SafeSetSource(CachedImage cachedImage, string path)
    {
        try
        {
            if (cachedImage.ImageConverter is { } imageConverter)
            {
                // Any non-ImageSource result, including null, is treated as an unusable file: the
                // file is deleted so it is downloaded again next time.
                if (imageConverter.Convert(path, typeof(ImageSource), null, System.Globalization.CultureInfo.InvariantCulture) is ImageSource imageSource)
                {
                    SetSource(cachedImage, imageSource);
                }
                else
                {
                    DeleteFile(path);
                    SetFallbackSource(cachedImage);
                }
            }
            else
            {
                // A BitmapImage built from a Uri decodes lazily, so a corrupt file may not fail
                // here and may not trigger the delete.
                var imageSource = new BitmapImage(new Uri(path));
                cachedImage.Source = imageSource;
            }
        }
        catch (Exception ex)
        {
            // A file that cannot be displayed is removed from the cache so it is not served again
            // until it expires.
            DeleteFile(path);
            SetFallbackSource(cachedImage);
        }
    }

    /// <summary>
    /// Deletes the file.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="retryOnFailure">Whether to retry once after a failure.</param>
    /// <param name="deleteRetryDelayInSeconds">The delay in seconds.</param>
    private static void DeleteFile(string path, bool retryOnFailure = true, int deleteRetryDelayInSeconds = DefaultDeleteFileRetryDelayInSeconds)
    {
        lock (SafeInputOutputLock)
        {
            try
            {
                if (File.Exists(path))
                {
                    // Deletes happen under the same lock as the move and the expiry check, so a
                    // file cannot be removed while another control is moving it into place.
                    File.Delete(path);
                }
            }
            catch (Exception)
            {
                if (retryOnFailure)
                {
                    // A failed delete, for example because the image file is still in use, is
                    // retried once after the delay; the retry passes false, so it can never be
                    // rescheduled again.
                    ActionsUtilities.RunSafeAsync(RetryDeleteFileAfterTimeout(TimeSpan.FromSeconds(deleteRetryDelayInSeconds), path));
                }
            }
        }
    }

    /// <summary>
    /// Retry Delete File After Timeout
    /// </summary>
    /// <param name="timeout">timeout</param>
    /// <param name="path">path</param>
    private static async Task RetryDeleteFileAfterTimeout(TimeSpan timeout, string path)
    {
        // The delay happens outside the lock, so waiting does not block other cache operations.
        await Task.Delay(timeout);

        DeleteFile(path, false);
    }

    /// <summary>
    /// Sets the source of the specified cached image.
    /// </summary>
    /// <param name="cachedImage">The cached image.</param>
    /// <param name="imageSource">The image source.</param>
    private static void SetSource(CachedImage cachedImage, ImageSource imageSource)
    {
        cachedImage.Source = imageSource;
    }

    /// <summary>
    /// Sets the source of the image to the fallback image source.
    /// </summary>
    private static void SetFallbackSource(CachedImage cachedImage)
    {
        cachedImage.Source = cachedImage.FallbackImageSource;
    }

    /// <summary>
    /// Gets or sets an <see cref="IValueConverter"/> that is needed to convert local image path to image source.
    /// </summary>
    public IValueConverter? ImageConverter
    {
        // The ! operator only silences the compiler; null is returned when no converter is set.
        get => (GetValue(ImageConverterProperty) as IValueConverter)!;
        set => SetValue(ImageConverterProperty, value);
    }

    /// <summary>
    /// Gets or sets the user agent used for the WebRequest.
    /// </summary>
    public string UserAgent
    {
        get => (GetValue(UserAgentProperty) as string)!;
        set => SetValue(UserAgentProperty, value);
    }

    /// <summary>
    /// Gets or sets the fallback image source.
    /// </summary>
    public ImageSource? FallbackImageSource
    {
        get => (GetValue(FallbackImageSourceProperty) as ImageSource)!;
        set => SetValue(FallbackImageSourceProperty, value);
    }

    /// <summary>
    /// Gets or sets the URL of the image.
    /// </summary>
    public string ImageUrl
    {
        get => (string)GetValue(ImageUrlProperty);
        set => SetValue(ImageUrlProperty, value);
    }

    /// <summary>
    /// Gets or sets the cache path.
    /// </summary>
    public string CachePath
    {
        get => (string)GetValue(CachePathProperty);
        set => SetValue(CachePathProperty, value);
    }

    /// <summary>
    /// Gets a value indicating whether the cache was updated.
    /// </summary>
    public bool WasCacheUpdated
    {
        get => (bool)GetValue(WasCacheUpdatedProperty);
        private set => SetValue(WasCacheUpdatedProperty, value);
    }

    /// <summary>
    /// Gets or sets the cache duration.
    /// </summary>
    public TimeSpan CacheDuration
    {
        get => (TimeSpan)GetValue(CacheDurationProperty);
        set => SetValue(CacheDurationProperty, value);
    }

    /// <summary>
    /// Called when the <see cref="CachedImage"/> control is loaded.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // This is the first load for the control. Because a handler runs on every Loaded event,
        // reattaching the control to the visual tree repeats the cache check.
        DownloadAndSetImage(this, ImageUrl);
    }

    /// <summary>
    /// Invalidates the cache file if it exists and has expired.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    private void InvalidateCacheFile(string filePath)
    {
        lock (SafeInputOutputLock)
        {
            if (File.Exists(filePath))
            {
                var fileInfo = new FileInfo(filePath);

                // The cache age is measured from the last write time, which is when the file was
                // moved into place. With the default one-day duration, a file written 25 hours ago
                // is deleted and downloaded again.
                if (DateTimeOffset.UtcNow - fileInfo.LastWriteTimeUtc > CacheDuration)
                {
                    DeleteFile(filePath);
                }
            }
        }
    }
}
