/*
 * Declares a class attribute and a property attribute that share Key, Prefix and Bind strings.
 */
using System;

namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Class)]
internal class ConfigDtoAttribute : Attribute
{
    /// <summary>
    /// Key is required here, unlike in the property form, so each class-level use must set it.
    /// </summary>
    public required string Key { get; init; }
    public string? Prefix { get; init; }
    public string? Bind { get; init; }
}

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    public string? Key { get; init; }
    public string? Prefix { get; init; }
    public string? Bind { get; init; }
}
