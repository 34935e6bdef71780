/*
 * Holds the database file path used to configure SQLite settings storage.
 */
namespace BrareVan.Infrastructure.Settings.Sqlite.Extensions.Configuration;

public sealed record SqliteSettingsStorageConfiguration
{
    public string? Path { get; set; }
}
