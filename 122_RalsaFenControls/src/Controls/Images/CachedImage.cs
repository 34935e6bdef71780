using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalsaFen.Controls.Controls.Images
{
    /// <summary>
    /// Image that downloads from ImageUrl into a disk cache under CachePath, reuses files younger
    /// than CacheDuration and shows FallbackImageSource whenever loading fails.
    /// </summary>
    public sealed class CachedImage : System.Windows.Controls.Image
    {
        public static readonly DependencyProperty ImageUrlProperty = DependencyProperty.Register(
            nameof(ImageUrl),
            typeof(string),
            typeof(CachedImage),
            new PropertyMetadata(string.Empty, ImageUrlPropertyChangedCallback));

        public static readonly DependencyProperty ImageConverterProperty = DependencyProperty.Register(
            nameof(ImageConverter),
            typeof(IValueConverter),
            typeof(CachedImage),
            new PropertyMetadata(null));

        public static readonly DependencyProperty FallbackImageSourceProperty = DependencyProperty.Register(
            nameof(FallbackImageSource),
            typeof(ImageSource),
            typeof(CachedImage),
            new PropertyMetadata(null, OnFallbackImageSourcePropertyChanged));

        /// <summary>
        /// This whole string is passed to WebHeaderCollection.Add, which expects "name: value"
        /// form.
        /// </summary>
        public static readonly DependencyProperty UserAgentProperty = DependencyProperty.Register(
            nameof(UserAgent),
            typeof(string),
            typeof(CachedImage),
            new PropertyMetadata("User-Agent: Other"));

        public static readonly DependencyProperty CachePathProperty = DependencyProperty.Register(
            nameof(CachePath),
            typeof(string),
            typeof(CachedImage),
            new PropertyMetadata(GetDefaultCacheDirectory()));

        public static readonly DependencyProperty WasCacheUpdatedProperty =
            DependencyProperty.Register(nameof(WasCacheUpdated), typeof(bool), typeof(CachedImage), new PropertyMetadata(false));

        public static readonly DependencyProperty CacheDurationProperty =
            DependencyProperty.Register(nameof(CacheDuration), typeof(TimeSpan), typeof(CachedImage), new PropertyMetadata(TimeSpan.FromDays(1)));

        /// <summary>
        /// Encapsulated the operations that require input/output operations synchronization.
        /// </summary>
        private static readonly object SafeInputOutputLock = new();
        /// <summary>
        /// Stays empty until a first load succeeds; ImageUrl changes before the control is loaded
        /// are ignored and the Loaded handler does the first load.
        /// </summary>
        private string _cachedImagePath = string.Empty;

        static CachedImage()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CachedImage), new FrameworkPropertyMetadata(typeof(CachedImage)));
        }

        public CachedImage()
        {
            Loaded += OnLoaded;
        }

        private static void ImageUrlPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The first load comes from OnLoaded; this handles only later URL changes.
            if (d is CachedImage modifiedimage && (modifiedimage.IsLoaded || !string.IsNullOrWhiteSpace(modifiedimage._cachedImagePath)))
            {
                DownloadAndSetImage(modifiedimage, modifiedimage.ImageUrl);
            }
        }

        private static void OnFallbackImageSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CachedImage image)
            {
                // An empty url always fails validation, so this simply shows the new fallback
                // image.
                DownloadAndSetImage(image, string.Empty);
            }
        }

        private static void SetFallbackSource(string logMessage, CachedImage cachedImage)
        {
            SetFallbackSource(cachedImage);
        }

        public IValueConverter ImageConverter
        {
            get => (IValueConverter)GetValue(ImageConverterProperty);
            set => SetValue(ImageConverterProperty, value);
        }

        public string UserAgent
        {
            get => (string)GetValue(UserAgentProperty);
            set => SetValue(UserAgentProperty, value);
        }

        /// <summary>
        /// Image to use when the image is either invalid, can't be downloaded, or can't be shown.
        /// </summary>
        public ImageSource FallbackImageSource
        {
            get => (ImageSource)GetValue(FallbackImageSourceProperty);

            set => SetValue(FallbackImageSourceProperty, value);
        }

        /// <summary>
        /// Gets or sets the URI to download the image from.
        /// </summary>
        public string ImageUrl
        {
            get => (string)GetValue(ImageUrlProperty);
            set => SetValue(ImageUrlProperty, value);
        }

        /// <summary>
        /// Gets or sets the file path for caching the image.
        /// </summary>
        public string CachePath
        {
            get => (string)GetValue(CachePathProperty);
            set => SetValue(CachePathProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether this image is recached.
        /// </summary>
        public bool WasCacheUpdated
        {
            get => (bool)GetValue(WasCacheUpdatedProperty);
            private set => SetValue(WasCacheUpdatedProperty, value);
        }

        /// <summary>
        /// Gets or sets cache duration for image. Image will be cached from disk only
        /// within this timespan. After the timespan passes, the image will re-download no
        /// matter what resides in the cache.
        /// </summary>
        public TimeSpan CacheDuration
        {
            get => (TimeSpan)GetValue(CacheDurationProperty);
            set => SetValue(CacheDurationProperty, value);
        }

        /// <summary>
        /// Here source is being downloaded from the web and cached.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DownloadAndSetImage(this, ImageUrl);
        }

        /// <summary>
        /// Asynchronously sets source to the image. If url is empty or invalid, loads the fallback
        /// image. If image cannot be loaded from the specified url, sets the fallback image.
        /// </summary>
        /// <param name="cachedImageControl">Cached image custom control.</param>
        /// <param name="url">Url specifying the path to the source image.</param>
        private static void DownloadAndSetImage(CachedImage cachedImageControl, string url)
        {
            // Reset first so the flag is true only when this call ends with a fresh download.
            cachedImageControl.WasCacheUpdated = false;

            if (string.IsNullOrWhiteSpace(url) || !Uri.IsWellFormedUriString(uriString: url, uriKind: UriKind.Absolute))
            {
                SetFallbackSource($"Provided url {url} is not valid.", cachedImageControl);
                return;
            }

            var uri = new Uri(uriString: url);
            var localFile = Path.Combine(
                path1: cachedImageControl.CachePath,
                path2: Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url))) + Path.GetExtension(uri.Segments[^1]));
            // Downloads go to a unique temp name so a partial file is never taken for a cached
            // image.
            var tempFile = Path.Combine(path1: cachedImageControl.CachePath, path2: Guid.NewGuid().ToString());

            if(!Path.HasExtension(path: localFile))
            {
                SetFallbackSource($"Destination {localFile} is not a valid file.", cachedImageControl);
                return;
            }

            // Must run before the exists check so an expired file is removed and downloaded again.
            cachedImageControl.InvalidateCacheFile(filePath: localFile);

            if (File.Exists(path: localFile))
            {
                HandleCachedFileExists(localFile: localFile, cachedImageControl: cachedImageControl);
            }
            else
            {
                try
                {
                    // Only synchronous setup errors are caught here; errors in the async download
                    // come through the completion handler.
                    StartDownloading(uri, tempFile, localFile, cachedImageControl);
                }
                catch(System.Exception)
                {
                    SetFallbackSource(cachedImageControl);
                }
            }
        }

        /// <summary>
        /// Starts the image downloading process.
        /// </summary>
        /// <param name="uri"> Image source </param>
        /// <param name="tempFile"> Temporary file to store the image before saving it to cache. </param>
        /// <param name="localFile"> Actual file to store the image in cache. </param>
        /// <param name="cachedImageControl"> Cached image control instance. </param>
        private static void StartDownloading(Uri uri, string tempFile, string localFile, CachedImage cachedImageControl)
        {
            CreateCacheDirectory(cachedImageControl);

            // The WebClient is never disposed; the completion handler only unsubscribes itself.
            WebClient webClient = new WebClient();

            // Setting user agent to avoid the same IP blocking from the servers side while trying to make too many requests.
            // This operation doesn't allow to bypass all of these possible limitations, but it helps in most cases.
            webClient.Headers.Add(cachedImageControl.UserAgent);

            // The handler removes itself after running so the client does not keep the control
            // alive.
            webClient.DownloadFileCompleted += DownloadCompletionHandler(cachedImageControl, tempFile, localFile, uri, webClient);

            webClient.DownloadFileAsync(uri, tempFile);
        }

        /// <summary>
        /// Loads the cached file into the image control.
        /// </summary>
        /// <param name="localFile"> Image file to use. </param>
        /// <param name="cachedImageControl"> Cached image control instance. </param>
        private static void HandleCachedFileExists(string localFile, CachedImage cachedImageControl)
        {
            SafeSetSource(cachedImageControl, localFile);
            cachedImageControl._cachedImagePath = localFile;
        }

        /// <summary>
        /// Creates the cache directory if it doesn't exist.
        /// </summary>
        /// <param name="cachedImageControl">Cached image control instance.</param>
        private static void CreateCacheDirectory(CachedImage cachedImageControl)
        {
            lock (SafeInputOutputLock)
            {
                Directory.CreateDirectory(path: cachedImageControl.CachePath);
            }
        }

        /// <summary>
        /// Handles download error. Cleans temporary files and sets the fallback image.
        /// </summary>
        /// <param name="tempFile">Temporary file that needs to be deleted.</param>
        /// <param name="localFile">Image file that was corrupt and needs to be deleted.</param>
        /// <param name="cachedImageControl">Cached image control instance.</param>
        private static void HandleDownloadError(
            string tempFile,
            string localFile,
            CachedImage cachedImageControl)
        {
            DeleteFile(tempFile);
            DeleteFile(localFile);
            SetFallbackSource(cachedImageControl);
        }

        /// <summary>
        /// Handles an exception when downloading the image succeeds, but processing it fails
        /// (e.g. a file access violation while moving the file to cache).
        /// </summary>
        /// <param name="url"> Url string where image was to be downloaded from. </param>
        /// <param name="tempFile"> Temporary file that needs to be deleted. </param>
        /// <param name="localFile"> Image file that was corrupt and needs to be deleted. </param>
        /// <param name="cachedImageControl"> Cached image control instance. </param>
        /// <param name="ex"> Exception that occurred. </param>
        private static void HandleDownloadSuccessProcessingException(
            string url,
            string tempFile,
            string localFile,
            CachedImage cachedImageControl,
            System.Exception ex)
        {
            DeleteFile(path: tempFile);
            DeleteFile(path: localFile);
            SetFallbackSource(cachedImageControl);
        }

        /// <summary>
        /// Handles the file download success when there are no errors. Will move
        /// downloaded and temporary downloaded image to the cache folder and then attempts to load it.
        /// </summary>
        /// <param name="tempFile">Temporary file that was downloaded and needs to be moved to cache folder.</param>
        /// <param name="localFile">Target cache file path and name.</param>
        /// <param name="cachedImageControl">Cached image custom control the image will be used for.</param>
        private static void HandleDownloadSuccess(string tempFile, string localFile, CachedImage cachedImageControl)
        {
            lock (SafeInputOutputLock)
            {
                // Throws if another control has already moved a file to localFile; the completion
                // handler then treats that as a processing failure and deletes both files.
                File.Move(sourceFileName: tempFile, destFileName: localFile);
                cachedImageControl._cachedImagePath = localFile;
                cachedImageControl.WasCacheUpdated = true;
                SafeSetSource(cachedImageControl, localFile);
            }
        }

        /// <summary>
        /// Gets the default location where image cache is stored.
        /// </summary>
        /// <returns>Local application data directory\application name\ImageCache, where the application name is the main window title or the entry assembly name.</returns>
        private static string GetDefaultCacheDirectory()
        {
            // Returns null when there is no Application or no main window yet, so the entry
            // assembly name is used; if that is also null the path omits the app folder.
            var mainWindowTitle = Application.Current?.MainWindow?.Title;
            var comapnyFolderName = Environment.GetFolderPath(folder: Environment.SpecialFolder.LocalApplicationData);
            var appName = string.IsNullOrWhiteSpace(mainWindowTitle) ? Assembly.GetEntryAssembly()?.GetName().Name : mainWindowTitle;

            return Path.Combine(paths: new[] { comapnyFolderName, appName?.Trim() ?? string.Empty, "ImageCache" });
        }

        /// <summary>
        /// Safely set's controls source. If path is null or not found, or image cannot be loaded - loads the fallback image.
        /// </summary>
        /// <param name="cachedImage">Cached image custom control.</param>
        /// <param name="path">Path to the image.</param>
        private static void SafeSetSource(CachedImage cachedImage, string path)
        {
            try
            {
                if (cachedImage.ImageConverter is not null)
                {
                    // A converter returning something other than an ImageSource causes the cached
                    // file to be deleted so the next load downloads it again.
                    if (cachedImage.ImageConverter.Convert(value: path, typeof(ImageSource), parameter: null, culture: CultureInfo.InvariantCulture) is ImageSource convertedImageSource)
                    {
                        SetSource(cachedImage, convertedImageSource);
                    }
                    else
                    {
                        DeleteFile(path);
                        SetFallbackSource(cachedImage);
                    }
                }
                else
                {
                    // The BitmapImage loads from a file URI; an unreadable file throws and is
                    // handled below by deleting it and showing the fallback.
                    var imageSource = new BitmapImage(uriSource: new Uri(path));
                    cachedImage.Source = imageSource;
                }
            }
            catch(System.Exception)
            {
                DeleteFile(path);
                SetFallbackSource(cachedImage);
            }
        }

        /// <summary>
        /// Deletes a single file and, if it fails, retries the deletion once after a timeout.
        /// </summary>
        /// <param name="path">File that will be deleted.</param>
        /// <param name="retryOnFailure">Whether to retry on failure or not</param>
        /// <param name="deleteRetryDelayInSeconds">Specifies how long will it take before try to delete a file again.</param>
        private static void DeleteFile(string path, bool retryOnFailure = true, int deleteRetryDelayInSeconds = 15)
        {
            // The lock serializes deletes with moves and expiry checks shared by all instances.
            lock (SafeInputOutputLock)
            {
                try
                {
                    if (File.Exists(path: path))
                    {
                        File.Delete(path);
                    }
                }
                catch (System.Exception)
                {
                    if (retryOnFailure)
                    {
                        // A failed delete, for example a locked file, is retried once after the
                        // delay; the retry passes false so it never schedules another.
                        ActionsUtilities.RunSafeAsync(RetryDeleteFileAfterTimeout(timeout: TimeSpan.FromSeconds(value: deleteRetryDelayInSeconds), path));
                    }
                }
            }
        }

        private static async Task RetryDeleteFileAfterTimeout(TimeSpan timeout, string path)
        {
            await Task.Delay(timeout);
            DeleteFile(path, false);
        }

        private static void SetSource(CachedImage cachedImage, ImageSource imageSource)
        {
            cachedImage.Source = imageSource;
        }

        private static void SetFallbackSource(CachedImage cachedImage)
        {
            cachedImage.Source = cachedImage.FallbackImageSource;
        }

        /// <summary>
        /// Invalidates a cached image. If image was cached and cache duration has passed, image file gets deleted.
        /// </summary>
        /// <param name="filePath">Image file path in cache.</param>
        private void InvalidateCacheFile(string filePath)
        {
            lock (SafeInputOutputLock)
            {
                if (File.Exists(filePath))
                {
                    var fileInfo = new FileInfo(filePath);

                    // If the last modification time is later than the configured cache duration.
                    if (DateTimeOffset.UtcNow - fileInfo.LastWriteTimeUtc > this.CacheDuration)
                    {
                        DeleteFile(filePath);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a download completion event handler that unsubscribes itself from the web client once it has run.
        /// </summary>
        /// <param name="cachedImageControl">Cached image control instance.</param>
        /// <param name="tempFile">The temporary file path.</param>
        /// <param name="localFile">The local file path.</param>
        /// <param name="uri">The URI of the image.</param>
        /// <param name="webClient">The web client performing the download.</param>
        /// <returns>An event handler for download completion.</returns>
        private static AsyncCompletedEventHandler DownloadCompletionHandler(CachedImage cachedImageControl, string tempFile, string localFile, Uri uri, WebClient webClient)
        {
            AsyncCompletedEventHandler handler = null;
            handler = (source, args) =>
            {
                try
                {
                    if (args.Error is not null)
                    {
                        HandleDownloadError(
                            tempFile: tempFile,
                            localFile: localFile,
                            cachedImageControl: cachedImageControl);
                    }
                    else if (!File.Exists(path: localFile))
                    {
                        HandleDownloadSuccess(tempFile: tempFile, localFile: localFile, cachedImageControl: cachedImageControl);
                    }
                    else
                    {
                        DeleteFile(path: tempFile);
                        HandleCachedFileExists(localFile: localFile, cachedImageControl: cachedImageControl);
                    }
                }
                catch (System.Exception ex)
                {
                    HandleDownloadSuccessProcessingException(
                        url: uri.ToString(),
                        tempFile: tempFile,
                        localFile: localFile,
                        cachedImageControl: cachedImageControl,
                        ex: ex);
                }
                finally
                {
                    webClient.DownloadFileCompleted -= handler;
                }
            };

            return handler;
        }
    }
}
