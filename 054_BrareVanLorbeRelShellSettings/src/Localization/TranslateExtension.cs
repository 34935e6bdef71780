/*
 * Markup extension built from a TranslationKeys value, whose member name becomes Key, or from a
 * binding passed to the base.
 */
using System.Windows.Data;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.Shell.Settings.Localization;

internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(TranslationKeys key)
    {
        Key = key.ToString();
    }

    public TranslateExtension(Binding binding)
        : base(binding)
    {
    }
}
