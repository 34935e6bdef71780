/*
 * Named options object for one migration: provider name, id, configuration source, the section to
 * read, and the ordered list of key mapper types.
 */
using Microsoft.Extensions.Configuration;

namespace BrareVan.Infrastructure.Settings.Sqlite.Migrations;

public class MigrationConfiguration
{
    internal string ProviderName { get; set; }
    internal Guid Id { get; set; }
    internal IConfigurationSource Source { get; set; }
    internal string Section { get; set; } = string.Empty;
    internal readonly List<Type> Mappers = new List<Type>();

    public MigrationConfiguration ConfigureKeyMapper<T>()
        where T : IMigrationKeyMapper
    {
        // Duplicates are not checked, so adding the same mapper twice runs it twice.
        Mappers.Add(typeof(T));
        return this;
    }
}
