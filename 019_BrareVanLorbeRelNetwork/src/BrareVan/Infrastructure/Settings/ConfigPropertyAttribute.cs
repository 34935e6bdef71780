/*
 * Declares a property attribute with optional Key, Prefix and Bind strings, none required.
 */
using System;

namespace BrareVan.Infrastructure.Settings;

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    public string? Key { get; init; } = null;
    public string? Prefix { get; init; } = null;
    public string? Bind { get; init; }
}
