/*
 * Holds the table and column names that the Migration and Setting model attributes map to, so each
 * schema name is defined in one place.
 */
namespace BrareVan.Infrastructure.Settings.Sqlite.Database
{
    internal static class Tables
    {
        public static class Migrations
        {
            public const string TableName = "Migrations";

            public const string IdColumnName = "Id";
            public const string Timestamp = "Timestamp";
        }

        public static class Settings
        {
            public const string TableName = "Settings";

            public const string KeyColumnName = "Key";
            public const string ValueColumnName = "Value";
        }
    }
}
