/*
 * Property-level counterpart of the class attribute, where Key, Prefix and Bind are all optional.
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
