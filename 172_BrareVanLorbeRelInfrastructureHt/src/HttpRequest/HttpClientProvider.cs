using System.Net.Http;
using System.Net.Http.Headers;

namespace BrareVan.LorbeRel.Infrastructure.Http.HttpRequest
{
#pragma warning disable CA2000
#pragma warning disable RCS1155
#pragma warning disable SA1117 // Parameters should be on same line or separate lines
    /// <summary>
    /// Hands out one HttpClient per provider instance, built on first use. Later calls return that
    /// same client.
    /// </summary>
    internal class HttpClientProvider : IHttpClientProvider
    {
        /// <summary>
        /// A single header instance is shared by every client this class builds.
        /// </summary>
        private static readonly MediaTypeWithQualityHeaderValue _jsonMediaTypeHeader =
            new MediaTypeWithQualityHeaderValue("application/json");

        private static readonly object _initializationLock = new object();
        private readonly IHttpMessageHandlerProvider _httpMessageHandlerProvider;
        private HttpClient? _client;

        public HttpClientProvider(IHttpMessageHandlerProvider httpMessageHandlerProvider)
        {
            _httpMessageHandlerProvider = httpMessageHandlerProvider;
        }

        public HttpClient GetClient()
        {
            // Fast path: once the client exists, callers skip the lock.
            if (_client != null)
            {
                return _client;
            }

            lock (_initializationLock)
            {
                // Checked again under the lock, so threads that waited do not build a second
                // client.
                if (_client != null)
                {
                    return _client;
                }

                _client = CreateHttpClient();
            }

            return _client;
        }

        private HttpClient CreateHttpClient()
        {
            // The client takes the handler it is given and disposes it along with itself.
            return new HttpClient(_httpMessageHandlerProvider.GetHandler())
            {
                // This is to prevent HttpClient from calling CancellationTokenSource.Cancel
                // because currently it cancels the token after superfluous amount of time,i.e.
                // HttpClient.Timeout propery has to be specified manually when request is invoked,
                // and there is no need to cancel request with HttpClient.Timeout because BrareVan.LorbeRel.Http
                // uses its own timeout service.
                // This property also causes unhandled OperationCanceledException in net45 which must be resolved.
                Timeout = System.Threading.Timeout.InfiniteTimeSpan,

                // Specify content types that the client is able to understand
                DefaultRequestHeaders =
                {
                    Accept = { _jsonMediaTypeHeader },
                    AcceptEncoding =
                    {
                        // Warnings CA2000 raised here
                        // An object is created and passed to the immutable HttpClient object
                        new StringWithQualityHeaderValue("gzip"),
                    },
                },
            };
        }
    }
}
