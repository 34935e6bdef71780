/*
 * Declares two attributes carrying a key, prefix and bind string: one for classes, where the key
 * is required, and one for properties, where all three are optional.
 */
namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Class)]
internal class ConfigDtoAttribute : Attribute
{
    public required string Key { get; init; }

    public string Prefix { get; init; }

    public string Bind { get; init; }
}

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    public string Key { get; init; }

    public string Prefix { get; init; }

    public string Bind { get; init; }
}
