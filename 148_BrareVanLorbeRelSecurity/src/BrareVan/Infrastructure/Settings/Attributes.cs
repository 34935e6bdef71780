/*
 * Attributes for classes (with a required Key) and for properties (with an optional Key); each
 * also carries optional Prefix and Bind strings and holds no logic.
 */
using System;

namespace BrareVan.Infrastructure.Settings;

#nullable enable
[AttributeUsage(AttributeTargets.Class)]
internal class ConfigDtoAttribute : Attribute
{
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
