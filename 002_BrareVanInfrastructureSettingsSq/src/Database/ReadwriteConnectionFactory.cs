/*
 * Resolves a settings repository by key from the dependency injection container, where
 * repositories are registered as keyed ISettingsRepository services.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.Infrastructure.Settings.Sqlite.Database
{
    internal interface IRepositoryFactory
    {
        ISettingsRepository Create(string key);
    }

    internal class SqliteRepositoryFactory : IRepositoryFactory
    {
        private readonly IServiceProvider _serviceProvider;

        public SqliteRepositoryFactory(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public ISettingsRepository Create(string key)
        {
            // When nothing is registered under the key, the null result is turned into an
            // ArgumentException that names the scope.
            return _serviceProvider.GetKeyedService<ISettingsRepository>(key) ??
                   throw new ArgumentException($"Could not find settings repository for '{key}' scope");
        }
    }
}
