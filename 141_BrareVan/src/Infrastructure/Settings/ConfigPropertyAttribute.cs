namespace BrareVan.Infrastructure.Settings;

/// <summary>
/// Marks a property to be treated as configuration in the old format. Used by source generator code that fakes
/// configuration providers.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    /// <summary>
    /// Optional key for the marked property; leave null to use the default key.
    /// </summary>
    public string? Key { get; init; }

    /// <summary>
    /// Optional prefix for the property key, in the same format as the key.
    /// </summary>
    public string? Prefix { get; init; }

    /// <summary>
    /// Gets the name to use for an enum.
    /// </summary>
    public string? Bind { get; init; }
}
