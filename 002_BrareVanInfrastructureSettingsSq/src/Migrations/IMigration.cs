/*
 * Contract for one migration step, given the app configuration and a settings repository.
 */
using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.Sqlite.Database;

namespace BrareVan.Infrastructure.Settings.Sqlite.Migrations
{
    public interface IMigration
    {
        void Apply(IConfiguration configuration, ISettingsRepository repository);
    }
}
