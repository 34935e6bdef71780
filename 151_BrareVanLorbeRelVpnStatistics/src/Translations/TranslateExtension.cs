namespace BrareVan.LorbeRel.Vpn.Statistics.Translations;

using System.Windows.Data;
using BrareVan.UI.Localization;
using BrareVan.UI.Localization.Extensions;

/// <summary>
/// Represents a specialized translate extensions for VPN statistics translations.
/// </summary>
/// <seealso cref="ResourceTranslateExtension" />
internal class TranslateExtension : ResourceTranslateExtension
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TranslateExtension" /> class.
    /// </summary>
    /// <param name="key">The enum key to be used for translation.</param>
    /// <param name="stringFormat">A VPN statistics translation string format.</param>
    public TranslateExtension(StatisticsTranslationKeys key, string stringFormat)
    {
        // The member's StringKey is used as the resource key, as GetEnumValue does, so renaming a
        // member does not change which translation is looked up.
        Key = key.ToTranslationAttribute()!.TranslationKeys[0];
        StringFormat = stringFormat;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TranslateExtension" /> class.
    /// </summary>
    public TranslateExtension()
    {
        // The parameterless constructor leaves Key null, so it is expected to be set afterwards,
        // for example from XAML.
        Key = null;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TranslateExtension" /> class.
    /// </summary>
    /// <param name="key">The enum key to be used for translation.</param>
    public TranslateExtension(StatisticsTranslationKeys key)
    {
        // Same key mapping as above, without a string format.
        Key = key.ToTranslationAttribute()!.TranslationKeys[0];
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TranslateExtension" /> class.
    /// </summary>
    /// <param name="binding">Binding object.</param>
    public TranslateExtension(Binding binding)
        : base(binding)
    {
    }
}
