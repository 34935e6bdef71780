/*
 * Attribute usable only on classes, carrying a required Key and optional Prefix and Bind strings.
 */
namespace BrareVan.Infrastructure.Settings;
using System;

[AttributeUsage(AttributeTargets.Class)]
internal class ConfigDtoAttribute : Attribute
{
    public required string Key { get; init; }

    public string? Prefix { get; init; }

    public string? Bind { get; init; }
}
