/*
 * Holds one process-wide HttpClient for outgoing requests, built lazily on the first read of
 * Client. Each Configure overload disposes the previous client and sets the process-wide
 * ServicePointManager protocols to TLS 1.2 and 1.3. It then builds a new client with a five-minute
 * timeout and a user agent carrying the executing assembly's version. The overloads differ only in
 * the handler they use.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using Melranex.Common.Interfaces;

namespace UpdaterWindowsService.Web.Http
{
    internal static class Http
    {
        private static readonly object _lock = new object();
        private static HttpClient _httpClient;
        private static ProductInfoHeaderValue _userAgent;
        private static readonly TimeSpan DefaultHttpTimeout = TimeSpan.FromMinutes(5);

        private static ProductInfoHeaderValue GetUserAgent()
        {
            if (_userAgent == null)
            {
                var version = Assembly.GetExecutingAssembly().GetName().Version;
                _userAgent = new ProductInfoHeaderValue(new ProductHeaderValue("BGU", version.ToString()));
            }
            return _userAgent;
        }

        public static HttpClient Client
        {
            get
            {
                // Double-checked lock: the unlocked read skips locking once the client is built.
                // The second check inside the lock stops two threads from both calling Configure.
                if (_httpClient != null) 
                    return _httpClient;
                
                lock (_lock)
                {
                    if (_httpClient != null) 
                        return _httpClient;
                    Configure();
                    return _httpClient;
                }
            }
        }

        public static void Configure()
        {
            // Anyone still holding the previous Client is left with a disposed instance.
            _httpClient?.Dispose();
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            _httpClient = new HttpClient(new LimitedLeaseHttpClientHandler()) { Timeout = DefaultHttpTimeout };
            _httpClient.DefaultRequestHeaders.UserAgent.Add(GetUserAgent());
        }

        public static void Configure(HttpClientHandler httpClientHandler, bool disposeHandler)
        {
            _httpClient?.Dispose();
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            // disposeHandler decides whether the caller's handler is disposed together with the
            // client.
            _httpClient = new HttpClient(httpClientHandler, disposeHandler) { Timeout = DefaultHttpTimeout };
            _httpClient.DefaultRequestHeaders.UserAgent.Add(GetUserAgent());
        }

        public static void Configure(IDnsResolver dnsResolver)
        {
            _httpClient?.Dispose();
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            _httpClient = new HttpClient(new LimitedLeaseHttpClientHandler(dnsResolver)) { Timeout = DefaultHttpTimeout };
            _httpClient.DefaultRequestHeaders.UserAgent.Add(GetUserAgent());
        }

        public static void Configure(IDnsResolver dnsResolver, int leaseLifetime)
        {
            _httpClient?.Dispose();
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            _httpClient = new HttpClient(new LimitedLeaseHttpClientHandler(dnsResolver, leaseLifetime)) { Timeout = DefaultHttpTimeout };
            _httpClient.DefaultRequestHeaders.UserAgent.Add(GetUserAgent());
        }
    }
}
