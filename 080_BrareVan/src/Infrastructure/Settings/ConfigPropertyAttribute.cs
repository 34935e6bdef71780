/*
 * Marks a property with optional Key, Prefix and Bind strings; unlike the class-level attribute,
 * Key is not required here.
 */
namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Property)]
#pragma warning disable S2094
internal class ConfigPropertyAttribute : Attribute
#pragma warning restore S2094
{
    public string? Key
    {
        get; init;
    }

    public string? Prefix
    {
        get; init;
    }

    public string? Bind
    {
        get; init;
    }
}
