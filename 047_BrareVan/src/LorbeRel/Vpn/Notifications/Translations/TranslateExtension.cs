/*
 * Markup extension for notification strings. Constructors take an enum key, stored by its name and
 * optionally with a format string, or a binding passed to the base class.
 */
using System.Windows.Data;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.Vpn.Notifications.Translations;

internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(NotificationsTranslationKeys key, string stringFormat)
    {
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    public TranslateExtension()
    {
        // Null here means no key is set until one is assigned later.
        Key = null;
    }

    public TranslateExtension(NotificationsTranslationKeys key)
    {
        Key = key.ToString();
    }

    public TranslateExtension(Binding binding) : base(binding)
    {
    }
}
