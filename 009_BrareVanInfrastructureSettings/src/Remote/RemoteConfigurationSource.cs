/*
 * Builds the remote provider from the application's service provider, requiring a registered
 * IFileDownloader and a non-empty endpoint. Both are checked on each Build call, so a missing one
 * fails when configuration is built, not when the source is registered.
 */
using System;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.Infrastructure.Settings.Remote
{
    internal class RemoteConfigurationSource : IConfigurationSource
    {
        private readonly IServiceProvider _provider;
        private readonly RemoteConfigConfiguration _configuration;

        public RemoteConfigurationSource(IServiceProvider provider, RemoteConfigConfiguration configuration)
        {
            _provider = provider;
            _configuration = configuration;
        }

        public IConfigurationProvider Build(IConfigurationBuilder builder)
        {
            var filedownloader = _provider.GetService<IFileDownloader>()
                ?? throw new InvalidOperationException("No implementation of IFileDownloader found. It is required to be able to download remote config file(s)");

            ArgumentException.ThrowIfNullOrEmpty(_configuration.Endpoint, nameof(_configuration.Endpoint));

            return new RemoteConfigurationProvider(filedownloader, _configuration);
        }
    }
}
