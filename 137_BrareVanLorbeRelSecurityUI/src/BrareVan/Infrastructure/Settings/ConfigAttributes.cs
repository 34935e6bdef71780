/*
 * Defines attributes holding key, prefix and bind strings: one for classes, where Key is required,
 * and one for properties, where every value is optional.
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
