/*
 * Pooled connection factory that opens existing databases read-only, with no extra initialization
 * or configuration.
 */
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite.Database.Connection
{
    internal sealed class ReadonlyConnectionFactory : ConnectionFactoryBase
    {
        public ReadonlyConnectionFactory()
            : base(SQLiteOpenFlags.ReadOnly)
        {
        }
    }
}
