/*
 * Tags a class with a required configuration key and optional prefix and bind strings that are
 * null by default.
 */
namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Class)]
internal class ConfigDtoAttribute : Attribute
{
    // Required.
    public required string Key { get; init; }

    public string? Prefix { get; init; } = null;

    public string? Bind { get; init; } = null;
}
