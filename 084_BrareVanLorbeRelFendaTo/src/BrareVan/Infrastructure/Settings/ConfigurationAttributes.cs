#nullable enable
using System;

namespace BrareVan.Infrastructure.Settings
{
    /// <summary>
    /// Marks a type as a DTO (Data Transfer Object) for configuration settings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal class ConfigDtoAttribute : Attribute
    {
        /// <summary>
        /// Gets the mandatory key used to bind the configuration data to the DTO properties.
        /// </summary>
        public required string Key { get; init; }

        /// <summary>
        /// Gets the optional prefix for configuration keys.
        /// </summary>
        public string? Prefix { get; init; }

        /// <summary>
        /// Gets the optional configuration section that needs to be bind to DTO itself.
        /// </summary>
        public string? Bind { get; init; }
    }

    /// <summary>
    /// Marks a property as a configuration section.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal class ConfigPropertyAttribute : Attribute
    {
        /// <summary>
        /// Gets the optional key used to bind the property to a configuration value.
        /// </summary>
        public string? Key { get; init; }

        /// <summary>
        /// Gets the optional prefix for the configuration key.
        /// </summary>
        public string? Prefix { get; init; }

        /// <summary>
        /// Gets the optional configuration section that needs to be bind to the property.
        /// </summary>
        public string? Bind { get; init; }
    }
}
#nullable restore
