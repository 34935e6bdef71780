/*
 * Attribute for properties, carrying Key, Prefix and Bind strings.
 */
namespace BrareVan.Infrastructure.Settings
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    internal class ConfigPropertyAttribute : Attribute
    {
        /// <summary>
        /// Unlike the class attribute, Key is nullable and may be left unset.
        /// </summary>
        public string? Key { get; init; }
        public string Prefix { get; init; }
        public string Bind { get; init; }
    }
}
