/*
 * Property-level counterpart of the class marker, where all three strings, including Key, are
 * optional and init-only.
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
