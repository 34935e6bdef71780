/*
 * Tags a property with optional key, prefix and bind strings, each null unless set when the
 * attribute is applied.
 */
namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    public string? Key { get; init; } = null;

    public string? Prefix { get; init; } = null;

    public string? Bind { get; init; } = null;
}
