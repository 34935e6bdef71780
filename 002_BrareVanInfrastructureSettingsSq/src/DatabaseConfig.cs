/*
 * Holds the database file path as a required, immutable value.
 */
namespace BrareVan.Infrastructure.Settings.Sqlite;

internal readonly record struct DatabaseConfig
{
    public required string Path { get; init; }
}
