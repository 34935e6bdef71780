/*
 * Attribute for classes, carrying a Key plus optional Prefix and Bind strings.
 */
namespace BrareVan.Infrastructure.Settings
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    internal class ConfigDtoAttribute : Attribute
    {
        /// <summary>
        /// Declared required, so every use of the attribute must set Key.
        /// </summary>
        public required string Key { get; init; }
        public string Prefix { get; init; }
        public string Bind { get; init; }
    }
}
