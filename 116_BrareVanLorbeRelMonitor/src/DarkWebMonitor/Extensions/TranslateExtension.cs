/*
 * Lets XAML translate by DarkWebMonitorTranslationKeys values. The enum constructors set the base
 * Key to the enum name, optionally with a StringFormat, the parameterless one leaves Key null, and
 * the Binding form passes the binding to the base.
 */
using System.Windows.Data;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Enums;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Extensions;

internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(DarkWebMonitorTranslationKeys key, string stringFormat)
    {
        Key = key.ToString();
        StringFormat = stringFormat;
    }
    
    public TranslateExtension()
    {
        Key = null;
    }

    public TranslateExtension(DarkWebMonitorTranslationKeys key)
    {
        Key = key.ToString();
    }

    public TranslateExtension(Binding binding) : base(binding) { }
}
