/*
 * Configuration source that hands back an already built provider, so every Build call returns the
 * same instance.
 */
using Microsoft.Extensions.Configuration;

namespace BrareVan.Infrastructure.Settings.Sqlite;

internal sealed class SqliteConfigurationSource : IConfigurationSource
{
    private readonly IConfigurationProvider _provider;

    public SqliteConfigurationSource(IConfigurationProvider provider) => _provider = provider;

    public IConfigurationProvider Build(IConfigurationBuilder builder) => _provider;
}
