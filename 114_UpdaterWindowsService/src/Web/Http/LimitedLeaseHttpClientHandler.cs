/*
 * An HttpClientHandler that sets the ServicePoint connection lease timeout on the first request to
 * each scheme, host and port. Pooled connections to that endpoint are then closed and reopened
 * after that many milliseconds. With a DNS resolver, it also rewrites each request's host to the
 * resolved address and keeps the original name in the Host header. All constructors chain to the
 * one taking a resolver and a timeout.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Common.Interfaces;

namespace UpdaterWindowsService.Web.Http
{
    public class LimitedLeaseHttpClientHandler : HttpClientHandler
    {
        /// <summary>
        /// 60000 milliseconds, that is, one minute.
        /// </summary>
        private const int DefaultLeaseTimeout = 60000;
        private readonly Dictionary<string, ServicePoint> _knownServicePoints = new Dictionary<string, ServicePoint>();
        private readonly int _leaseTimeout;
        /// <summary>
        /// Null means requests are sent to their original host unchanged.
        /// </summary>
        private readonly IDnsResolver _dnsResolver;

        public LimitedLeaseHttpClientHandler(IDnsResolver dnsResolver, int leaseTimeout)
        {
            _dnsResolver = dnsResolver;
            _leaseTimeout = leaseTimeout;
        }

        public LimitedLeaseHttpClientHandler(int leaseTimeout) : this(null, leaseTimeout)
        {
        }

        public LimitedLeaseHttpClientHandler(IDnsResolver dnsResolver) : this(dnsResolver, DefaultLeaseTimeout)
        {
        }

        public LimitedLeaseHttpClientHandler() : this(null, DefaultLeaseTimeout)
        {
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Built from scheme, host and port, for example "https-example.com-443"; the lease is
            // set once per endpoint. Access to the dictionary is locked.
            var key = $"{request.RequestUri.Scheme}-{request.RequestUri.Host}-{request.RequestUri.Port}";
            lock (_knownServicePoints)
            {
                if (!_knownServicePoints.ContainsKey(key))
                {
                    // Looked up from the request URI before CustomResolveUri rewrites it.
                    var sp = ServicePointManager.FindServicePoint(request.RequestUri);
                    sp.ConnectionLeaseTimeout = _leaseTimeout;
                    _knownServicePoints.Add(key, sp);
                }
            }

            // Runs on every request, not only on the first request to an endpoint.
            CustomResolveUri(request);

            return base.SendAsync(request, cancellationToken);
        }

        private void CustomResolveUri(HttpRequestMessage request)
        {
            var resolvedIp = _dnsResolver?.Resolve(request.RequestUri);
            // A null resolver or an empty result leaves the request as it is.
            if (string.IsNullOrEmpty(resolvedIp))
                return;

            var uriBuilder = new UriBuilder(request.RequestUri)
            {
                Host = resolvedIp
            };
            // The header is filled before RequestUri is replaced, because the original name is
            // read from RequestUri. A Host header set by the caller is kept.
            if (string.IsNullOrEmpty(request.Headers.Host))
            {
                // host header is missing, override with original host value
                request.Headers.Host = request.RequestUri.Host;
            }
            //rewrite the request URI
            request.RequestUri = uriBuilder.Uri;
        }
    }
}
