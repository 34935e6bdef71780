/*
 * Marks a property with Key, Prefix and Bind strings, where even Key is optional.
 */
namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    public string? Key { get; init; }

    public string? Prefix { get; init; }

    public string? Bind { get; init; }
}
