/*
 * Attribute usable only on properties; unlike the class-level one its Key is optional, as are
 * Prefix and Bind.
 */
namespace BrareVan.Infrastructure.Settings;
using System;

[AttributeUsage(AttributeTargets.Property)]
internal class ConfigPropertyAttribute : Attribute
{
    public string? Key { get; init; }

    public string? Prefix { get; init; }

    public string? Bind { get; init; }
}
