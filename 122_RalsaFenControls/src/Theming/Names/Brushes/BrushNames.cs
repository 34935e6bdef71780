/*
 * Holds brush resource-key names as string constants in six static classes: Backgrounds, Fills,
 * Icons, Strokes, System and Text. Each value is "Brush" followed by the class name and then the
 * member name, so Fills.AccentPrimary is "BrushFillsAccentPrimary". Nothing derives these strings,
 * so a new member must follow the same pattern by hand. Because they are const, the values are
 * copied into every assembly that reads them, and changing one means rebuilding those callers too.
 */
namespace RalsaFen.Controls.Theming.Names.Brushes;

/// <summary>
/// Six background keys. Success, Caution and Attention recur in all six classes here, each with its
/// own prefix, for example "BrushBackgroundsCaution" and "BrushTextCaution".
/// </summary>
public static class Backgrounds
{
    public const string Default = "BrushBackgroundsDefault";
    public const string Low = "BrushBackgroundsLow";
    public const string Overlay = "BrushBackgroundsOverlay";
    public const string Success = "BrushBackgroundsSuccess";
    public const string Caution = "BrushBackgroundsCaution";
    public const string Attention = "BrushBackgroundsAttention";
}

/// <summary>
/// Sixteen fill keys, the largest group. WhiteFixed and BlackFixed are keys distinct from White and
/// Black, for example "BrushFillsWhiteFixed" versus "BrushFillsWhite".
/// </summary>
public static class Fills
{
    public const string Primary = "BrushFillsPrimary";
    public const string Secondary = "BrushFillsSecondary";
    public const string Tertiary = "BrushFillsTertiary";
    public const string Disabled = "BrushFillsDisabled";
    public const string Black = "BrushFillsBlack";
    public const string BlackFixed = "BrushFillsBlackFixed";
    public const string White = "BrushFillsWhite";
    public const string WhiteFixed = "BrushFillsWhiteFixed";
    public const string Grey = "BrushFillsGrey";
    public const string AccentPrimary = "BrushFillsAccentPrimary";
    public const string AccentSecondary = "BrushFillsAccentSecondary";
    public const string AccentTertiary = "BrushFillsAccentTertiary";
    public const string AccentTransparent = "BrushFillsAccentTransparent";
    public const string Success = "BrushFillsSuccess";
    public const string Caution = "BrushFillsCaution";
    public const string Attention = "BrushFillsAttention";
}

/// <summary>
/// Fourteen icon keys with exactly the same member names as Text, differing only in the
/// "BrushIcons" prefix. Adding a member to one class without the other breaks that symmetry.
/// </summary>
public static class Icons
{
    public const string Primary = "BrushIconsPrimary";
    public const string Secondary = "BrushIconsSecondary";
    public const string Disabled = "BrushIconsDisabled";
    public const string AccentPrimary = "BrushIconsAccentPrimary";
    public const string AccentSecondary = "BrushIconsAccentSecondary";
    public const string AccentDisabled = "BrushIconsAccentDisabled";
    public const string OnAccentPrimary = "BrushIconsOnAccentPrimary";
    public const string OnAccentSecondary = "BrushIconsOnAccentSecondary";
    public const string OnAccentDisabled = "BrushIconsOnAccentDisabled";
    public const string Success = "BrushIconsSuccess";
    public const string Caution = "BrushIconsCaution";
    public const string Attention = "BrushIconsAttention";
    public const string WhiteFixed = "BrushIconsWhiteFixed";
    public const string BlackFixed = "BrushIconsBlackFixed";
}

/// <summary>
/// Ten stroke keys, three of them card variants: CardSoft, CardMedium and CardMediumSecondary.
/// </summary>
public static class Strokes
{
    public const string Hard = "BrushStrokesHard";
    public const string Disabled = "BrushStrokesDisabled";
    public const string Divider = "BrushStrokesDivider";
    public const string Focus = "BrushStrokesFocus";
    public const string CardSoft = "BrushStrokesCardSoft";
    public const string CardMedium = "BrushStrokesCardMedium";
    public const string CardMediumSecondary = "BrushStrokesCardMediumSecondary";
    public const string Success = "BrushStrokesSuccess";
    public const string Caution = "BrushStrokesCaution";
    public const string Attention = "BrushStrokesAttention";
}

/// <summary>
/// Inside this namespace an unqualified System names this class and hides the framework's System
/// namespace, so framework types used here need global::System. Three Dimmed keys sit beside the
/// plain Success, Caution and Attention keys.
/// </summary>
public static class System
{
    public const string Info = "BrushSystemInfo";
    public const string Success = "BrushSystemSuccess";
    public const string Caution = "BrushSystemCaution";
    public const string Attention = "BrushSystemAttention";
    public const string RalreRaPrimary = "BrushSystemRalreRaPrimary";
    public const string RalreRaSecondary = "BrushSystemRalreRaSecondary";
    public const string RalreRaTertiary = "BrushSystemRalreRaTertiary";
    public const string EvriLixPrimary = "BrushSystemEvriLixPrimary";
    public const string EvriLixSecondary = "BrushSystemEvriLixSecondary";
    public const string EvriLixTertiary = "BrushSystemEvriLixTertiary";
    public const string SuccessDimmed = "BrushSystemSuccessDimmed";
    public const string CautionDimmed = "BrushSystemCautionDimmed";
    public const string AttentionDimmed = "BrushSystemAttentionDimmed";
}

/// <summary>
/// Same fourteen members as Icons but with the "BrushText" prefix; for example, OnAccentDisabled is
/// "BrushTextOnAccentDisabled".
/// </summary>
public static class Text
{
    public const string Primary = "BrushTextPrimary";
    public const string Secondary = "BrushTextSecondary";
    public const string Disabled = "BrushTextDisabled";
    public const string AccentPrimary = "BrushTextAccentPrimary";
    public const string AccentSecondary = "BrushTextAccentSecondary";
    public const string AccentDisabled = "BrushTextAccentDisabled";
    public const string OnAccentPrimary = "BrushTextOnAccentPrimary";
    public const string OnAccentSecondary = "BrushTextOnAccentSecondary";
    public const string OnAccentDisabled = "BrushTextOnAccentDisabled";
    public const string Success = "BrushTextSuccess";
    public const string Caution = "BrushTextCaution";
    public const string Attention = "BrushTextAttention";
    public const string WhiteFixed = "BrushTextWhiteFixed";
    public const string BlackFixed = "BrushTextBlackFixed";
}
