/*
 * Marks a property for configuration mapping, with optional Key, Prefix and Bind values.
 */
using System;

namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute: Attribute
{
    public string? Key { get; init; }
    
    public string? Prefix { get; init; }

    public string? Bind { get; init; }
}
