using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.TelriRen.Shared.Http;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Download.Requests;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Download
{
    /// <summary>
    /// Streams a response to a randomly named file, with pause support and a per-read timeout.
    /// </summary>
    internal class FileDownloader : IFileDownloader
    {
        private readonly IHttpClientWrapper _client;
        private readonly TimeSpan _readTimeout = TimeSpan.FromSeconds(200);

        public FileDownloader(IHttpClientWrapper client)
        {
            _client = client;
        }
        public async Task<string> Download(PausableDownloadRequestWithProgress request, CancellationToken token)
        {
            // Random names keep repeated or retried downloads from colliding. The extension is
            // taken from the URL path.
            string savePath = GetRandomFileName(request.DownloadUri.ToUri().LocalPath, request.SaveDirectory);

            var responseMessage = await _client
                .GetAsync(request.DownloadUri, HttpCompletionOption.ResponseHeadersRead, token)
                .ConfigureAwait(false);

            // The HttpCompletionOption.ResponseHeadersRead parameter is required to be able to start reading the response
            // before the whole file is downloaded. This allows support for the downloader to be paused and resumed.

            if (!responseMessage.IsSuccessStatusCode)
            {
                throw new HttpRequestException($"Failed downloading resource: {request.DownloadUri}. Status code: {responseMessage.StatusCode}");
            }

            using (var response = await responseMessage.Content.ReadAsStreamAsync().ConfigureAwait(false))
            {
                var totalLength = responseMessage.Content.Headers.ContentLength.GetValueOrDefault();
                // Buffer is 64 KiB. Each loop pass writes at most this much before checking for
                // pause.
                var buffer = new byte[65536];
                // An int counter limits progress tracking to files under about 2 GiB before it
                // overflows.
                var totalBytesRead = 0;

                // OpenOrCreate does not truncate, but the random name means the file is new.
                using (var fileStream = new FileStream(savePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Delete))
                {
                    int bytesRead;
                    while ((bytesRead = await ReadAsyncWithTimeout(response, buffer, 0, buffer.Length, _readTimeout, token).ConfigureAwait(false)) != 0)
                    {
                        totalBytesRead += bytesRead;
                        ReportProgress(request.Progress, totalBytesRead, totalLength);

                        await fileStream.WriteAsync(buffer, 0, bytesRead, token).ConfigureAwait(false);
                        // Pause is checked after each chunk is written, so no read data is held
                        // while paused.
                        await request.Pausable.Wait().ConfigureAwait(false);
                    }
                    
                    return savePath;
                }
            }
        }

        private async Task<int> ReadAsyncWithTimeout(Stream stream, byte[] buffer, int offset, int count, TimeSpan timeout, CancellationToken cancellationToken)
        {
            var readTask = stream.ReadAsync(buffer, offset, count, cancellationToken);
            
            // Setting a timeout for the read operation, because the internet may mysteriously disappear, and
            // in this case, if there is no timeout set, the downloader will wait for the read operation for eternity.

            if (await Task.WhenAny(readTask, Task.Delay(timeout, cancellationToken)) == readTask)
            {
                return await readTask.ConfigureAwait(false);
            }
            else
            {
                throw new TimeoutException("Read timed out.");
            }
        }

        private string GetRandomFileName(string source, string target)
        {
            // Path.GetExtension includes the dot: "a.exe" gives a name like "x.y.exe".
            var ext = Path.GetExtension(source);
            return Path.Combine(target, Path.GetRandomFileName() + ext);
        }

        private static void ReportProgress(IProgress<int> progress, int totalBytesRead, float totalLength)
        {
            // Progress is skipped when Content-Length is missing or zero, which also avoids
            // dividing by zero.
            if (totalLength <= 0)
            {
                return;
            }

            // totalLength is a float, so the division is not integer division. For example, 32768
            // / 65536 * 100 gives 50.
            var percent = (int)((totalBytesRead / totalLength) * 100);
            progress.Report(percent);
        }
    }
}
