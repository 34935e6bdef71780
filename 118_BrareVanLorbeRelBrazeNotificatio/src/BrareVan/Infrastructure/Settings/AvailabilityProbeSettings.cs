/*
 * Declares two metadata attributes: one for classes, whose Key must be set when the attribute is
 * applied, and one for properties, whose Key, Prefix and Bind are all optional.
 */
using System;

namespace BrareVan.Infrastructure.Settings
{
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
}
