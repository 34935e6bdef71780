using System.Windows.Data;
using BrareVan.LorbeRel.BrazeNotifications.Common;
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.BrazeNotifications.Extensions;

/// <summary>
/// A XAML markup extension that turns a BrazeNotificationsTranslationKeys value into a resource key
/// string.
/// </summary>
internal class TranslateExtension : ResourceTranslateExtension
{
    public TranslateExtension(BrazeNotificationsTranslationKeys key, string stringFormat)
    {
        // The key is resolved by its enum name, so renaming an enum member changes which resource
        // is looked up.
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    /// <summary>
    /// This constructor should be used only by WPF Designer.
    /// </summary>
    public TranslateExtension()
    {
        Key = null!;
    }

    public TranslateExtension(BrazeNotificationsTranslationKeys key)
    {
        Key = key.ToString();
    }

    /// <summary>
    /// For 'B' version of translate extension (accept single mandatory parameter,
    /// the {Binding} part of the extenion).
    /// example: {common:Translate {Binding Path=PlansCardModel.EstimatedPriceText}}
    /// </summary>
    public TranslateExtension(Binding binding)
        : base(binding)
    {
    }
}
