/*
 * Markup extension that resolves security translation keys, turning an enum key into its member
 * name for lookup, or passing a binding to the base.
 */
using BrareVan.LorbeRel.Security.UI.Models;
using BrareVan.UI.Localization;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Security.UI.Extensions;

internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(SecurityTranslationKeys key, string stringFormat)
    {
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    public TranslateExtension()
    {
        // Lets XAML create the extension and set Key afterwards.
        Key = null!;
    }

    public TranslateExtension(SecurityTranslationKeys key)
    {
        Key = key.ToString();
    }

    public TranslateExtension(Binding binding)
        : base(binding)
    {
    }
}
