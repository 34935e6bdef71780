using BrareVan.Infrastructure.Settings.Configuration;

namespace BrareVan.Infrastructure.Settings.Utils;

public static class SettingsKeyBuilder
{
    /// <summary>
    /// Joins configuration keys with ":"; blank parts are dropped.
    /// </summary>
    public static string CombineKeys(string? first, string? second) => DelimitedKeyBuilder.Combine(first!, second!);
}
