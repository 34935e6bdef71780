/*
 * Marks a property with configuration key, prefix and bind values, all of them optional.
 */
using System;

namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    public string? Key { get; init; }
    public string? Prefix { get; init; }
    public string? Bind { get; init; }
}
