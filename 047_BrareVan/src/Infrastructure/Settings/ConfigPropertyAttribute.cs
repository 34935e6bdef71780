/*
 * Attribute for properties only, where Key, Prefix and Bind are all optional, unlike the
 * class-level attribute.
 */
using System;

namespace BrareVan.Infrastructure.Settings
{
    [AttributeUsage(AttributeTargets.Property)]
    internal class ConfigPropertyAttribute : Attribute
    {
        public string? Key { get; init; }
        public string? Prefix { get; init; }
        public string? Bind { get; init; }
    }
}
