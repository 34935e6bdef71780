using System.Windows.Data;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.Products.Extensions;

/// <summary>
/// Markup extension that returns the product specific translate from the Resources based on the key.
/// </summary>
internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(ProductTranslationKeys key, string stringFormat)
    {
        // Key is the enum member's name, so renaming a ProductTranslationKeys member changes the
        // resource looked up.
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    public TranslateExtension()
    {
        // Used from XAML with no arguments. Key stays null until a key is assigned.
        Key = null!;
    }

    public TranslateExtension(ProductTranslationKeys key)
    {
        Key = key.ToString();
    }

    public TranslateExtension(Binding binding)
        : base(binding)
    {
    }
}
