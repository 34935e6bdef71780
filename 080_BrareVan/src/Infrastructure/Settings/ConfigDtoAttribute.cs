/*
 * Marks a class with a required Key string and optional Prefix and Bind strings that code reading
 * the attribute can use.
 */
namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Class)]
#pragma warning disable S2094
internal class ConfigDtoAttribute : Attribute
#pragma warning restore S2094
{
    public required string Key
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
