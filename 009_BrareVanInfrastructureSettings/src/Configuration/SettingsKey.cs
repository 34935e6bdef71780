namespace BrareVan.Infrastructure.Settings.Configuration;

/// <summary>
/// Names one settings store (a keyed storage registration).
/// </summary>
public readonly record struct SettingsKey(string Value)
{
    public static SettingsKey Default { get; } = new("local");

    public static implicit operator SettingsKey(string value) => new(value);

    public override string ToString() => Value;
}

/// <summary>
/// Section prefix put before every key read or written through one <see cref="ISettings"/> instance.
/// </summary>
public readonly record struct SettingsPrefix(string Value)
{
    public static implicit operator SettingsPrefix(string value) => new(value);

    public override string ToString() => Value;
}

public static class SettingsKeyExtensions
{
    public static SettingsKey ToSettingsKey(this string value) => new(value);

    public static SettingsPrefix ToSettingsPrefix(this string value) => new(value);
}
