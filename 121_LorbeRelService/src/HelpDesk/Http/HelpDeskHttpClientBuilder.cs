/*
 * Builds HttpClient instances for the help desk endpoint. Each request passes first through a
 * header handler that adds the agent headers, then through a DNS-resolving handler, then through
 * the injected HttpMessageHandler that actually sends it. Every client created here shares that
 * one injected inner handler. Each client has the help desk URL as its base address.
 */
using System;
using System.Net.Http;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Infrastructure.Dns;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Service.HelpDesk.Http
{
    /// <summary>
    /// Holds the dependencies needed to assemble a fresh handler chain on each Create call.
    /// </summary>
    public class HelpDeskHttpClientBuilder
    {
        private readonly IUpdateChannelProvider _updateChannelProvider;
        private readonly BrareVan.LorbeRel.Infrastructure.Dns.IDnsResolver _dnsResolver;
        private readonly HttpMessageHandler _httpMessageHandler;
        private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
        private readonly ILoggerFactory _loggerFactory;

        public HelpDeskHttpClientBuilder(
            IUpdateChannelProvider updateChannelProvider,
            BrareVan.LorbeRel.Infrastructure.Dns.IDnsResolver dnsResolver,
            HttpMessageHandler httpMessageHandler,
            ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
            ILoggerFactory loggerFactory)
        {
            _updateChannelProvider = updateChannelProvider;
            _dnsResolver = dnsResolver;
            _httpMessageHandler = httpMessageHandler;
            _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
            _loggerFactory = loggerFactory;
        }

        /// <summary>
        /// Each call builds a new handler chain around the shared inner handler. Disposing the
        /// returned client leaves the handler chain, and the shared inner handler, undisposed.
        /// </summary>
        public HttpClient Create()
        {
            // A new header configuration is built per client from the current providers. It does
            // not set IsApp, so the headers carry whatever value the configuration holds by
            // default.
            var additionalHeaderHandler =
                new AdditionalHeaderHandler(new ServiceHttpAgentHeaderConfiguration(
                    _updateChannelProvider,
                    _sandboxAssembliesCacheProvider));
            var dnsHandler = new DnsResolvingHandler(_dnsResolver, _loggerFactory.CreateLogger<DnsResolvingHandler>());
            // Links outermost to innermost. The header handler must wrap the DNS handler so
            // headers are set before resolution and sending.
            additionalHeaderHandler.InnerHandler = dnsHandler;
            dnsHandler.InnerHandler = _httpMessageHandler;


            // Relative request URIs are resolved against ConstResources.HelpDeskUrl.
            return new HttpClient(additionalHeaderHandler, false)
            {
                BaseAddress = new Uri(ConstResources.HelpDeskUrl)
            };
        }
    }
}
