/*
 * Constant table and column names for the Migrations and Settings tables. Models and repositories
 * bring them in with using static.
 */
namespace BrareVan.Infrastructure.Settings.Sqlite;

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
