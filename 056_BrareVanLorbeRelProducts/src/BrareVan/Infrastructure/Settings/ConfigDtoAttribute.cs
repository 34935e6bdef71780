/*
 * Marks a class with a required configuration key and optional prefix and bind values.
 */
using System;

namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Class)]
internal class ConfigDtoAttribute : Attribute
{
    public required string Key { get; init; }
    public string? Prefix { get; init; }
    public string? Bind { get; init; }
}
