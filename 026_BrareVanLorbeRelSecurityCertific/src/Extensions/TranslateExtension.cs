/*
 * XAML markup extension that looks up localized text by a CertificateTranslationKeys member, using
 * the member's name as the resource key, or builds the lookup from a binding.
 */
using System.Windows.Data;
using BrareVan.LorbeRel.Security.Certificates.App.Enums;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.Security.Certificates.App.Extensions;

internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(CertificateTranslationKeys key, string stringFormat)
    {
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    public TranslateExtension()
    {
        Key = null;
    }

    public TranslateExtension(CertificateTranslationKeys key)
    {
        Key = key.ToString();
    }

    public TranslateExtension(Binding binding)
        : base(binding) { }
}
