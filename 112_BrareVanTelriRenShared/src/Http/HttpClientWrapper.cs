/*
 * Sends HTTP GET requests described by ResourceUri and, when a request fails, retries it on
 * alternative domains supplied by IDomainContainer. ResourceUri keeps the parts of an address
 * separate, so the domain can be swapped while everything else stays the same. ToUri assembles the
 * parts into a System.Uri for each attempt.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.LibNudler;

namespace BrareVan.TelriRen.Shared.Http
{
    public class HttpClientWrapper : IHttpClientWrapper
    {
        private readonly HttpClient _httpClient;
        private readonly IDomainContainer _container;
        private readonly ILogger<HttpClientWrapper> _logger;

        public HttpClientWrapper(HttpClient httpClient, IDomainContainer container, ILogger<HttpClientWrapper> logger)
        {
            _httpClient = httpClient;
            _container = container;
            _logger = logger;
        }

        public async Task<HttpResponseMessage> GetAsync(
            ResourceUri uri,
            HttpCompletionOption option = HttpCompletionOption.ResponseContentRead,
            CancellationToken cancellationToken = default)
        {
            // The Uri is rebuilt on every call, so a changed Domain takes effect on the next
            // attempt.
            return await _httpClient.GetAsync(uri.ToUri(), option, cancellationToken);
        }

        /// <summary>
        /// On any failure other than cancellation by the caller the next unused domain is tried, recursing until one works or the
        /// container returns null, then the original exception is rethrown.
        /// </summary>
        public async Task<HttpResponseMessage> GetAsyncWithUrlRotation(
            ResourceUri uri,
            HttpCompletionOption option = HttpCompletionOption.ResponseContentRead,
            CancellationToken cancellationToken = default)
        {
            try
            {
                return await GetAsync(uri, option, cancellationToken);
            }
            catch (Exception e) when (!cancellationToken.IsCancellationRequested)
            {
                // The number of retries is limited only by when the container returns null.
                var alternativeDomain = _container.GetNewDomain();
                if (alternativeDomain == null)
                {
                    _logger.LogError("No more alternative domains available");
                    // Rethrows this level's failure unchanged. It then passes out through every
                    // earlier level, because an exception thrown inside a catch block is not
                    // caught by that same try.
                    throw;
                }

                _logger.LogError(e, "{domain} might be blocked, retrying {alternativeDomain}", uri.Domain, alternativeDomain);
                // The caller's object is changed in place, so after a rotation the caller's uri
                // keeps the new domain.
                uri.Domain = alternativeDomain;
                return await GetAsyncWithUrlRotation(uri, option, cancellationToken);
            }
        }
    }

    public class ResourceUri
    {
        public string Subdomain { get; set; }
        public string Domain { get; set; }
        public string Path { get; set; }
        public string Scheme { get; set; }

        /// <summary>
        /// -1 makes UriBuilder use the scheme's default port.
        /// </summary>
        public int Port { get; set; } = -1;

        public ResourceUri(string domain)
        {
            Domain = domain;
            // The scheme starts as https; object initializers may override it.
            Scheme = "https";
        }

        public Uri ToUri()
        {
            // Port -1 (the default) leaves the scheme's default port out of the URI; subdomain, when set,
            // is put before the domain with a dot.
            return new UriBuilder(
                string.IsNullOrWhiteSpace(Subdomain)
                    ? Domain
                    : $"{Subdomain}.{Domain}")
            {
                Scheme = Scheme,
                Path = Path,
                Port = Port
            }.Uri;
        }
    }
}
