/*
 * Markup extension that passes the name of a TranslationKeys enum value as the base Key,
 * optionally with a StringFormat, or hands a Binding straight to the base class.
 */
using System.Windows.Data;
using LorbeRel.Resources;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.Notifications.Shared.MarkupExtensions;

internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(TranslationKeys key, string stringFormat)
    {
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    public TranslateExtension()
    {
        // With this constructor, Key stays null until it is set through its property.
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
