/*
 * Turns flattened key-value pairs read from an old source into the pairs to be written.
 */
using System.Collections.Generic;

namespace BrareVan.Infrastructure.Settings.Migrations
{
    public interface IMigrationKeyMapper
    {
        IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all);
    }
}
