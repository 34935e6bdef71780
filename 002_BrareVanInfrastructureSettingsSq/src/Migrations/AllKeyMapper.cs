/*
 * Key mapper that passes every flattened source key and value through unchanged.
 */
namespace BrareVan.Infrastructure.Settings.Sqlite.Migrations;

internal class AllKeyMapper : IMigrationKeyMapper
{
    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all) => all;
}
