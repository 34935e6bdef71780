namespace BrareVan.Infrastructure.Settings.Configuration;

/// <summary>
/// Represents the set of settings configuration values.
/// </summary>
public sealed class UserSettingsConfiguration
{
    /// <summary>
    /// Gets or sets the settings key string.
    /// </summary>
    public SettingsKey Key { get; set; }

    /// <summary>
    /// Gets or sets the key prefix.
    /// </summary>
    public SettingsPrefix Prefix { get; set; }

    /// <summary>
    /// Gets a value indicating whether the settings configuration is empty.
    /// </summary>
    internal bool IsEmpty => Key.Value is null && Prefix.Value is null;
}
