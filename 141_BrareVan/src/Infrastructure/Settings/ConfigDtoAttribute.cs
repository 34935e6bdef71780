namespace BrareVan.Infrastructure.Settings;

/// <summary>
/// Marks a class to be treated as derived from another type in configuration. Used by source generator code that
/// fakes configuration providers.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal class ConfigDtoAttribute : Attribute
{
    /// <summary>
    /// Configuration key the marked class is bound under; required, so every use must set it.
    /// </summary>
    public required string Key { get; init; }

    /// <summary>
    /// Optional prefix placed before the key; leave null when the key stands alone.
    /// </summary>
    public string? Prefix { get; init; }

    public string? Bind { get; init; }
}
