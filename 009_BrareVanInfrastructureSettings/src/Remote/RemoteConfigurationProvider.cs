/*
 * Keeps a local copy of a remote config file fresh instead of supplying keys itself, since it
 * never sets any data of its own. Load starts a background loop that downloads the endpoint,
 * writes the bytes to the configured path and then waits the refresh interval. After a failure or
 * an empty download it waits five minutes and retries. Dispose cancels the loop.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;

namespace BrareVan.Infrastructure.Settings.Remote
{
    internal sealed class RemoteConfigurationProvider : ConfigurationProvider, IDisposable
    {
        private readonly CancellationTokenSource _cancellation;
        private readonly IFileDownloader _fileDownloader;
        private readonly RemoteConfigConfiguration _configuration;

        public RemoteConfigurationProvider(
            IFileDownloader fileDownloader, RemoteConfigConfiguration configuration)
        {
            _cancellation = new CancellationTokenSource();
            _fileDownloader = fileDownloader;
            _configuration = configuration;
        }

        public override void Load()
        {
            StartDownloadLoop();
        }

        /// <summary>
        /// async void lets Load return at once; the loop runs on the thread pool, and anything that
        /// escapes it is swallowed here.
        /// </summary>
        private async void StartDownloadLoop()
        {
            try
            {
                await Task.Run(DownloadLoop).ConfigureAwait(false);
            }
            catch
            {
            }
        }

        private async Task DownloadLoop()
        {
            var delayOnError = TimeSpan.FromMinutes(5);
            var ct = _cancellation.Token;
            // A cancellation caught inside the loop falls through to this check, which then ends
            // the loop.
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    var content = (await _fileDownloader.Get(_configuration.Endpoint, ct).ConfigureAwait(false)).Content;
                    // An empty download leaves the existing file untouched and waits the error
                    // delay.
                    if (content?.Length == 0)
                    {
                        await Task.Delay(delayOnError, ct).ConfigureAwait(false);
                        continue;
                    }

                    await File.WriteAllBytesAsync(_configuration.Path, content, ct).ConfigureAwait(false);
                    await Task.Delay(_configuration.RefreshInterval, ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    // cancelled
                }
                catch
                {
                    // If cancellation strikes during this wait, the exception leaves DownloadLoop
                    // and StartDownloadLoop swallows it.
                    await Task.Delay(delayOnError, ct).ConfigureAwait(false);
                }
            }
        }

        public void Dispose()
        {
            // Cancel comes before Dispose so that any pending delay or download wakes with
            // cancellation.
            _cancellation.Cancel();
            _cancellation.Dispose();
        }
    }
}
