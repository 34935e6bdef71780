/*
 * A XAML markup extension that sets the translation key from a TranslationKeys value's name,
 * optionally with a string format, or passes a binding to the base.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using BrareVan.UI.Localization;
using System.Diagnostics.CodeAnalysis;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.Extensions;

[ExcludeFromCodeCoverage]
[SuppressMessage("ReSharper", "UnusedMember.Local", Justification = "Used in all XAML files")]
internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(TranslationKeys key, string stringFormat)
    {
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    /// <summary>
    /// The parameterless form, which XAML property syntax needs, starts with Key null.
    /// </summary>
    public TranslateExtension()
    {
        Key = null;
    }

    public TranslateExtension(TranslationKeys key)
    {
        Key = key.ToString();
    }

    public TranslateExtension(Binding binding)
        : base(binding)
    {
    }
}
