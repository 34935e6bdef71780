/*
 * Marks a type with a required Key and optional Prefix and Bind strings, all settable only during
 * initialization.
 */
using System;

namespace BrareVan.Infrastructure.Settings;
internal class ConfigDtoAttribute : Attribute
{
    public required string Key { get; init; }
    public string Prefix { get; init; }
    public string Bind { get; init; }
}
