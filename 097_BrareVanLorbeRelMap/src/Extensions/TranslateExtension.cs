/*
 * Provides a translation markup extension whose Key is the string name of a MapTranslationKeys
 * value, with an optional format string, or which hands a binding to its base.
 */
using System.Windows.Data;
using BrareVan.LorbeRel.Map.Common;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.Map.Extensions;

internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(MapTranslationKeys key, string stringFormat)
    {
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    public TranslateExtension()
    {
        Key = null;
    }

    public TranslateExtension(MapTranslationKeys key)
    {
        Key = key.ToString();
    }

    public TranslateExtension(Binding binding) : base(binding)
    {
    }
}
