/*
 * Contract that turns a full key-value dictionary into mapped key-value pairs.
 */
using System.Collections.Generic;

namespace BrareVan.Infrastructure.Settings.Sqlite.Migrations
{
    public interface IMigrationKeyMapper
    {
        IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all);
    }
}
