/*
 * Marks a property with an optional configuration Key, plus Prefix and Bind strings.
 */
using System;

namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    public string? Key { get; init; }

    public string Prefix { get; init; }

    public string Bind { get; init; }
}
