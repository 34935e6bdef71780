/*
 * Passes every flattened key and value through unchanged, so migrated keys keep their names.
 */
using System.Collections.Generic;

namespace BrareVan.Infrastructure.Settings.Migrations
{
    internal class AllKeyMapper : IMigrationKeyMapper
    {
        public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all)
        {
            return all;
        }
    }
}
