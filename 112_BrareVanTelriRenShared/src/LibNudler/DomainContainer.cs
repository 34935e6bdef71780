/*
 * Hands out alternative domains from an INudlerUrlGenerator and remembers each one returned, so
 * the same domain is never given out twice. The generator is resolved on first use. Any exception
 * is logged and reported as null, including the one raised when no generator is registered.
 * HttpClientWrapper takes null to mean that no domains remain.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.LibNudler;

namespace BrareVan.TelriRen.Shared.LibNudler
{
    /// <summary> Domain container that stores base domains from Nudler libary.</summary>
    public class DomainContainer : IDomainContainer
    {
        private INudlerUrlGenerator _nudlerUrlGenerator;

        private readonly ILogger<DomainContainer> _logger;
        private readonly IServiceProvider _serviceProvider;
        private readonly HashSet<string> _usedDomains = new HashSet<string>();

        public DomainContainer(ILogger<DomainContainer> logger, IServiceProvider serviceProvider)
        {
            _logger = logger;
            _serviceProvider = serviceProvider;
        }

        public string GetNewDomain()
        {
            try
            {
                // GetService returns null when nothing is registered; ??= then tries the lookup
                // again on the next call.
                _nudlerUrlGenerator ??= _serviceProvider.GetService<INudlerUrlGenerator>();
                return GenerateNewDomain();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to generate new domain");
                return null;
            }
        }

        private string GenerateNewDomain()
        {
            var domain = _nudlerUrlGenerator.GenerateNewDomain();

            // HashSet.Add returns false for a repeat, so a repeated domain ends rotation instead
            // of asking the generator again.
            if (_usedDomains.Add(domain))
            {
                return domain;
            }
            
            _logger.LogWarning("Domain " + domain + " was already used");
            return null;
        }
    }
}
