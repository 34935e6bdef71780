/*
 * Yields at most one row: the legacy intent flag under the ConnectionIntent block, copied as it
 * is. When the key is absent nothing is yielded, so no default is written.
 */
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace LorbeRel.Service.Settings.Migration;

// Copies the legacy user-intent flag into the ConnectionIntent schema block.
internal sealed class ConnectionIntentConfigKeyMapper : IMigrationKeyMapper
{
    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all)
    {
        if (all.TryGetValue("LastUserIntentWasToConnect", out var value))
        {
            yield return new KeyValuePair<string, string>("ConnectionIntent:LastUserIntentWasToConnect", value);
        }
    }
}
