/*
 * Contract for one migration step: given the current configuration, write migrated values into a
 * writable provider.
 */
using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.Options;

namespace BrareVan.Infrastructure.Settings.Migrations
{
    public interface IMigration
    {
        void Apply(IConfiguration configuration, IWriteableConfigurationProvider writeableConfigurationProvider);
    }
}
