/*
 * Markup extension that looks up a translation by the name of a ThreatProtectionTranslationKeys
 * value, with an optional StringFormat, or hands a Binding to the base constructor; the
 * parameterless form starts with no key.
 */
using System.Windows.Data;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(ThreatProtectionTranslationKeys key, string stringFormat) : base()
    {
        this.Key = key.ToString();
        this.StringFormat = stringFormat;
    }

    public TranslateExtension() : base()
    {
        this.Key = null;
    }

    public TranslateExtension(ThreatProtectionTranslationKeys key) : base()
    {
        this.Key = key.ToString();
    }

    public TranslateExtension(Binding binding) : base(binding)
    {
    }
}
