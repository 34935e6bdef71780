namespace BrareVan.Infrastructure.Settings.Sqlite.Models;

/// <summary>
/// One stored key and value; a null value deletes the key and every key under it.
/// </summary>
public sealed record SettingsRow(string Key, string? Value)
{
    public static SettingsRow Clear(string key) => new(key, null);
}
