/*
 * Attribute allowed only on properties, carrying optional Key, Prefix and Bind strings; unlike the
 * class attribute, Key may be omitted.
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
