/*
 * Declares attributes that attach a configuration key, prefix and bind string to classes and to
 * their properties.
 */
using System;

namespace BrareVan.Infrastructure.Settings
{
    [AttributeUsage(AttributeTargets.Class)]
    internal class ConfigDtoAttribute : Attribute
    {
        /// <summary>
        /// Required, so every use of the class attribute must set Key; on the property attribute
        /// all three are optional.
        /// </summary>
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
