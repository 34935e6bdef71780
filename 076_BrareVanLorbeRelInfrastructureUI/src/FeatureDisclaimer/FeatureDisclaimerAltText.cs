namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;

/// <summary>
/// Represents an alternative text for accessibility with placeholders filled in from translation keys.
/// </summary>
/// <example>
/// <code>
/// new FeatureDisclaimerAltText
/// {
///     Format = $"{{0}} 1 {"By clicking &lt;b&gt;Erase All&lt;/b&gt;".Translated()}",
///     TranslationKeys = [ TranslationKey.EraseAll ]
/// }
/// // Produces: "Erase All 1 By clicking Erase All"
/// </code>
/// </example>
public class FeatureDisclaimerAltText
{
    /// <summary>
    /// The format string with positional placeholders (e.g. "{0} text {0}").
    /// All placeholders must use the same index when using multiple translation keys.
    /// </summary>
    public string Format { get; set; } = string.Empty;

    /// <summary>
    /// The translation keys whose translated values will be substituted into the format placeholders.
    /// </summary>
    public Enum[] TranslationKeys { get; set; } = [];
}
