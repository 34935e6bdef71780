/*
 * Marks a property with optional Key, Prefix and Bind values; unlike the class-level attribute,
 * Key is optional.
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
