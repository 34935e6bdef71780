/*
 * Holds color names as string constants. Most are lower-case kebab form: the group word in
 * singular, then the variant, joined by hyphens, so FillAccentPrimary is "fill-accent-primary".
 * The six kebab groups mirror, member for member, the six classes in the Brushes namespace, whose
 * keys use a PascalCase scheme with a plural group ("BrushFillsAccentPrimary"). Converting one
 * string into the other therefore needs more than a case change, and the exceptions below break
 * even that. As const fields, the values are compiled into referencing code.
 */
namespace RalsaFen.Controls.Theming.Names;

public static class Colors
{
    /// <summary>
    /// The only kebab value that drops part of its member name: plain "background" with no
    /// "-default", while the matching brush key is "BrushBackgroundsDefault".
    /// </summary>
    public const string BackgroundDefault = "background";
    public const string BackgroundLow = "background-low";
    public const string BackgroundOverlay = "background-overlay";
    public const string BackgroundSuccess = "background-success";
    public const string BackgroundCaution = "background-caution";
    public const string BackgroundAttention = "background-attention";

    public const string FillPrimary = "fill-primary";
    public const string FillSecondary = "fill-secondary";
    public const string FillTertiary = "fill-tertiary";
    public const string FillDisabled = "fill-disabled";
    public const string FillBlack = "fill-black";
    public const string FillBlackFixed = "fill-black-fixed";
    public const string FillWhite = "fill-white";
    public const string FillWhiteFixed = "fill-white-fixed";
    public const string FillGrey = "fill-grey";
    public const string FillAccentPrimary = "fill-accent-primary";
    public const string FillAccentSecondary = "fill-accent-secondary";
    public const string FillAccentTertiary = "fill-accent-tertiary";
    public const string FillAccentTransparent = "fill-accent-transparent";
    public const string FillSuccess = "fill-success";
    public const string FillCaution = "fill-caution";
    public const string FillAttention = "fill-attention";

    public const string IconPrimary = "icon-primary";
    public const string IconSecondary = "icon-secondary";
    public const string IconDisabled = "icon-disabled";
    public const string IconAccentPrimary = "icon-accent-primary";
    public const string IconAccentSecondary = "icon-accent-secondary";
    public const string IconAccentDisabled = "icon-accent-disabled";
    public const string IconOnAccentPrimary = "icon-on-accent-primary";
    public const string IconOnAccentSecondary = "icon-on-accent-secondary";
    public const string IconOnAccentDisabled = "icon-on-accent-disabled";
    public const string IconSuccess = "icon-success";
    public const string IconCaution = "icon-caution";
    public const string IconAttention = "icon-attention";
    public const string IconWhiteFixed = "icon-white-fixed";
    public const string IconBlackFixed = "icon-black-fixed";

    public const string StrokeHard = "stroke-hard";
    public const string StrokeDisabled = "stroke-disabled";
    public const string StrokeDivider = "stroke-divider";
    public const string StrokeFocus = "stroke-focus";
    public const string StrokeCardSoft = "stroke-card-soft";
    public const string StrokeCardMedium = "stroke-card-medium";
    public const string StrokeCardMediumSecondary = "stroke-card-medium-secondary";
    public const string StrokeSuccess = "stroke-success";
    public const string StrokeCaution = "stroke-caution";
    public const string StrokeAttention = "stroke-attention";

    public const string SystemInfo = "system-info";
    public const string SystemSuccess = "system-success";
    public const string SystemCaution = "system-caution";
    public const string SystemAttention = "system-attention";
    /// <summary>
    /// RalreRa and EvriLix are written as single lower-case words, "ralrera" and "evrilix", and are
    /// not split at their inner capital. A mechanical PascalCase-to-kebab conversion would give
    /// "ralre-ra" and miss these values.
    /// </summary>
    public const string SystemRalreRaPrimary = "system-ralrera-primary";
    public const string SystemRalreRaSecondary = "system-ralrera-secondary";
    public const string SystemRalreRaTertiary = "system-ralrera-tertiary";
    public const string SystemEvriLixPrimary = "system-evrilix-primary";
    public const string SystemEvriLixSecondary = "system-evrilix-secondary";
    public const string SystemEvriLixTertiary = "system-evrilix-tertiary";
    /// <summary>
    /// Dimmed variants append "-dimmed" after the state, so SystemCautionDimmed is
    /// "system-caution-dimmed".
    /// </summary>
    public const string SystemSuccessDimmed = "system-success-dimmed";
    public const string SystemCautionDimmed = "system-caution-dimmed";
    public const string SystemAttentionDimmed = "system-attention-dimmed";

    public const string TextPrimary = "text-primary";
    public const string TextSecondary = "text-secondary";
    public const string TextDisabled = "text-disabled";
    public const string TextAccentPrimary = "text-accent-primary";
    public const string TextAccentSecondary = "text-accent-secondary";
    public const string TextAccentDisabled = "text-accent-disabled";
    public const string TextOnAccentPrimary = "text-on-accent-primary";
    public const string TextOnAccentSecondary = "text-on-accent-secondary";
    public const string TextOnAccentDisabled = "text-on-accent-disabled";
    public const string TextSuccess = "text-success";
    public const string TextCaution = "text-caution";
    public const string TextAttention = "text-attention";
    public const string TextWhiteFixed = "text-white-fixed";
    public const string TextBlackFixed = "text-black-fixed";

    /// <summary>
    /// These three use nameof, so each value equals its member name ("Elevation", "CardElevation",
    /// "CardElevationOpacity"). They are PascalCase rather than kebab-case and have no counterpart
    /// in the Brushes classes. Renaming a member also changes its string.
    /// </summary>
    public const string Elevation = nameof(Elevation);
    public const string CardElevation = nameof(CardElevation);
    public const string CardElevationOpacity = nameof(CardElevationOpacity);
}
