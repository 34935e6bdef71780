/*
 * Markup extension that resolves Monitor text by enum key, optionally with a string format, or
 * through a binding handed to the base class; the parameterless form leaves the key null.
 */
using System.Windows.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.Monitor.Extensions;

internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension()
    {
        Key = null;
    }

    public TranslateExtension(MonitorTranslationKeys key)
    {
        Key = key.ToString();
    }

    public TranslateExtension(MonitorTranslationKeys key, string stringFormat)
    {
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    public TranslateExtension(Binding binding)
        : base(binding)
    {
    }
}
