/*
 * Localization markup extension that takes either a TranslationKeys member, whose name becomes the
 * key, or a binding handed to the base.
 */
using System.Windows.Data;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.Shell.Dashboard.Localization;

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
