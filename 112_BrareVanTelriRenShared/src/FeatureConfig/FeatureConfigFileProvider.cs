/*
 * Downloads feature-config files over HTTP for the FeatureConfig library. A base location is
 * worked out once, on first use, from the startup arguments or from built-in defaults. Each
 * request copies that location, appends the file name to its path and fetches it through an
 * IHttpClientWrapper resolved from a fresh DI scope, using domain rotation. A failed download is
 * logged and becomes a result whose content and last-modified time are both null.
 */
using FeatureConfig.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.Http;
using BrareVan.TelriRen.Shared.Startup;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Shared.FeatureConfig
{
    public class FeatureConfigFileProvider : IFileProvider
    {
        private const string DefaultDomain = "appcdn.example";
        private const string DefaultSubdomain = "downloads";
        private const string DefaultPath = "apps/windows/FeatureConfig/";

        private ResourceUri _baseUri;

        /// <summary>
        /// Built on first access and then cached, so the startup arguments are read once and a
        /// later change to them is not seen.
        /// </summary>
        private ResourceUri BaseUri
        {
            get
            {
                _baseUri ??= GetBaseResourceUri();
                return _baseUri;
            }
        }

        private readonly IServiceScopeFactory _scopeFactory;
        private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;
        private readonly ILogger<FeatureConfigProvider> _logger;

        public FeatureConfigFileProvider(
            IServiceScopeFactory scopeFactory,
            IStartupArgumentsAccessor startupArgumentsAccessor,
            ILogger<FeatureConfigProvider> logger)
        {
            _scopeFactory = scopeFactory;
            _startupArgumentsAccessor = startupArgumentsAccessor;
            _logger = logger;
        }

        public async Task<global::FeatureConfig.Abstractions.Contracts.FileDownloadResult> GetAsync(string fileName, CancellationToken cancellationToken)
        {
            // A new scope is created for each call to resolve the wrapper, and the scope is
            // disposed when the method returns.
            using var scope = _scopeFactory.CreateScope();
            var httpClientWrapper = scope.ServiceProvider.GetRequiredService<IHttpClientWrapper>();
            // Building a copy keeps BaseUri unchanged, since GetAsyncWithUrlRotation overwrites
            // Domain on the uri it receives. The file name is appended directly, so the base path
            // needs its trailing slash: "apps/windows/FeatureConfig/" plus "a.json" gives
            // "apps/windows/FeatureConfig/a.json".
            var resourceUri = new ResourceUri(BaseUri.Domain)
            {
                Subdomain = BaseUri.Subdomain,
                Path = BaseUri.Path + fileName,
                Scheme = BaseUri.Scheme,
                Port = BaseUri.Port
            };

            try
            {
                using var response = await httpClientWrapper
                    .GetAsyncWithUrlRotation(resourceUri, HttpCompletionOption.ResponseContentRead, cancellationToken)
                    .ConfigureAwait(false);

                // The body is read fully and paired with the Last-Modified header, which is null
                // when the server sends none.
                return new(await response.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false), response.Content.Headers.LastModified);
            }
            catch (Exception e)
            {
                // Any failure, including cancellation, is logged and gives no content instead of
                // throwing.
                _logger.LogInformation("Failed to get feature config {Error}", e);
            }

            // Reached only after the catch above.
            return new(null, null);
        }

        private ResourceUri GetBaseResourceUri()
        {
            // The -f/--feature-config-url argument, when given, names the folder the files come from.
            var featureConfigUrl = _startupArgumentsAccessor.Arguments?.FeatureConfigUrl;
            if (!string.IsNullOrEmpty(featureConfigUrl))
            {
                var uri = new Uri(featureConfigUrl);
                return new ResourceUri(uri.Host) { Path = uri.AbsolutePath, Scheme = uri.Scheme, Port = uri.Port };
            }

            // With the defaults, ToUri joins subdomain and domain into "downloads.appcdn.example"
            // over https and leaves the port out.
            return new ResourceUri(DefaultDomain)
            {
                Subdomain = DefaultSubdomain,
                Path = DefaultPath,
            };
        }
    }
}
