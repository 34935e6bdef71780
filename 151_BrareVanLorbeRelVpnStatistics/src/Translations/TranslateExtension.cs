namespace BrareVan.LorbeRel.Vpn.Statistics.Translations;

using System.Windows.Data;
using BrareVan.UI.Localization;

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
        // The enum member name is used as the resource key, so renaming a member changes which
        // translation is looked up.
        Key = key.ToString();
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
        Key = key.ToString();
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
