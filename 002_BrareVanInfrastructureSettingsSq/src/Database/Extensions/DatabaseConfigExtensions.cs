/*
 * Builds a settings repository for a config: a SqliteSettingsRepository wrapped in a
 * ResilientSettingsRepository, both sharing the given connection factory.
 */
using BrareVan.Infrastructure.Settings.Sqlite.Database.Connection;

namespace BrareVan.Infrastructure.Settings.Sqlite.Database.Extensions
{
    internal static class DatabaseConfigExtensions
    {
        public static ISettingsRepository CreateRepository(this DatabaseConfig config, IConnectionFactory connectionFactory)
        {
            return new ResilientSettingsRepository(config, connectionFactory, new SqliteSettingsRepository(config, connectionFactory));
        }
    }
}
