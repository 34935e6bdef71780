namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;

/// <summary>
/// Represents a button displayed in a feature disclaimer popup.
/// </summary>
public class FeatureDisclaimerButton
{
    /// <summary>
    /// Null until set; the getter then falls back to Text.
    /// </summary>
    private System.Enum _altText;

    /// <summary>
    /// The visible text of the button.
    /// If option "access communication message" is on, this text will not be visible and when an accessibility reader is used only the <see cref="AltText"/> will be read out loud.
    /// </summary>
    public System.Enum Text { get; set; }

    /// <summary>
    /// Alternative accessible title for the button. Falls back to <see cref="Text"/>.
    /// </summary>
    public System.Enum AltText
    {
        // Setting null restores the fallback to Text.
        get => _altText ?? Text;
        set => _altText = value;
    }

    /// <summary>
    /// Indicates if the button is displayed.
    /// </summary>
    public bool IsVisible { get; set; }
}
