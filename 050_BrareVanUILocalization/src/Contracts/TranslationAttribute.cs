/*
 * Attribute that holds translation keys for a member; TranslationExtensions picks one key by index
 * and translates it.
 */
using System;

namespace BrareVan.UI.Localization.Contracts;

[AttributeUsage(AttributeTargets.All)]
public class TranslationAttribute : Attribute
{
    public TranslationAttribute(string[] translationKeys)
    {
        TranslationKeys = translationKeys;
    }

    public string[] TranslationKeys { get; }

    /// <summary>
    /// Turns typed keys, such as enum values, into their names.
    /// </summary>
    protected static string[] BuildStringKeys<T>(T[] translationKeys)
    {
        return Array.ConvertAll(translationKeys, x => x!.ToString()!);
    }
}
