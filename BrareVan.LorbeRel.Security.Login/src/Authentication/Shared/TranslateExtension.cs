/*
 * Translation markup extension. It converts a TranslationKeys value to its enum name as the Key,
 * with an optional StringFormat, or passes a Binding through to the base class.
 */
using System.Windows.Data;
using BrareVan.UI.Localization;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Security.Authentication.Shared;

internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(TranslationKeys key, string stringFormat)
    {
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    public TranslateExtension()
    {
        // The parameterless constructor leaves Key null, so it must be assigned afterward.
        Key = null;
    }

    public TranslateExtension(TranslationKeys key)
    {
        Key = key.ToString();
    }

    public TranslateExtension(Binding binding) : base(binding)
    {
    }
}
