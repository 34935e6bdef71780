/*
 * Holds string constants for brush names, grouped by role: text fills, surfaces, accent and grey
 * fills, strokes, system status colours and their dimmed forms. Most values are built at compile
 * time by inserting the private Color text after the first word, so FillColorTextPrimary becomes
 * "FillSolidColorBrushTextPrimary" and StrokeFocus becomes "StrokeSolidColorBrushFocus"; the
 * other-apps group and Elevation are literals outside that pattern.
 */
namespace RalsaFen.Controls.Theming.Names
{
    public static class Brushes
    {
        /// <summary>
        /// Despite the field name, the inserted text is "SolidColorBrush", not "Color", so member
        /// names read FillColor... while their values read FillSolidColorBrush...; changing this
        /// one string changes every built value at once.
        /// </summary>
        private const string Color = "SolidColorBrush";

        public const string FillColorTextPrimary = $"Fill{Color}TextPrimary";
        public const string FillColorTextSecondary = $"Fill{Color}TextSecondary";
        public const string FillColorTextDisabled = $"Fill{Color}TextDisabled";

        public const string FillColorAccentTextPrimary = $"Fill{Color}AccentTextPrimary";
        public const string FillColorAccentTextSecondary = $"Fill{Color}AccentTextSecondary";
        public const string FillColorAccentTextDisabled = $"Fill{Color}AccentTextDisabled";

        public const string FillColorTextOnAccentPrimary = $"Fill{Color}TextOnAccentPrimary";
        public const string FillColorTextOnAccentSecondary = $"Fill{Color}TextOnAccentSecondary";
        public const string FillColorTextOnAccentDisabled = $"Fill{Color}TextOnAccentDisabled";

        public const string FillColorSurfaceLow = $"Fill{Color}SurfaceLow";
        public const string FillColorSurfaceHigh = $"Fill{Color}SurfaceHigh";
        public const string FillColorSurfaceOverlay = $"Fill{Color}SurfaceOverlay";

        public const string AccentFillColorPrimary = $"AccentFill{Color}Primary";
        public const string AccentFillColorSecondary = $"AccentFill{Color}Secondary";
        public const string AccentFillColorTertiary = $"AccentFill{Color}Tertiary";
        public const string AccentFillColorDisabled = $"AccentFill{Color}Disabled";
        public const string AccentFillColorTransparent = $"AccentFill{Color}Transparent";

        /// <summary>
        /// The grey group puts the inserted text after GreyFill, giving for example
        /// "GreyFillSolidColorBrushNeutral"; its member names omit Color, unlike the fill and
        /// accent groups.
        /// </summary>
        public const string GreyFillPrimary = $"GreyFill{Color}Primary";
        public const string GreyFillSecondary = $"GreyFill{Color}Secondary";
        public const string GreyFillTertiary = $"GreyFill{Color}Tertiary";
        public const string GreyFillDisabled = $"GreyFill{Color}Disabled";
        public const string GreyFillPrimaryBlack = $"GreyFill{Color}PrimaryBlack";
        public const string GreyFillPrimaryWhite = $"GreyFill{Color}PrimaryWhite";
        public const string GreyFillNeutral = $"GreyFill{Color}Neutral";

        public const string StrokeControlsStroke = $"Stroke{Color}ControlsStroke";
        public const string StrokeDisabled = $"Stroke{Color}Disabled";
        public const string StrokeDivider = $"Stroke{Color}Divider";
        public const string StrokeFocus = $"Stroke{Color}Focus";
        public const string StrokeCardStrokeSoft = $"Stroke{Color}CardStrokeSoft";
        public const string StrokeCardStrokeMedium = $"Stroke{Color}CardStrokeMedium";

        public const string FillColorSystemSuccess = $"Fill{Color}SystemSuccess";
        public const string FillColorSystemCaution = $"Fill{Color}SystemCaution";
        public const string FillColorSystemAttention = $"Fill{Color}SystemAttention";
        public const string FillColorSystemCritical = $"Fill{Color}SystemCritical";
        public const string FillColorSystemInfo = $"Fill{Color}SystemInfo";

        /// <summary>
        /// Dimmed forms only append Dimmed to the matching system value, e.g.
        /// "FillSolidColorBrushSystemCautionDimmed", so each base value and its dimmed form stay
        /// distinct.
        /// </summary>
        public const string FillColorSystemSuccessDimmed = $"Fill{Color}SystemSuccessDimmed";
        public const string FillColorSystemCautionDimmed = $"Fill{Color}SystemCautionDimmed";
        public const string FillColorSystemAttentionDimmed = $"Fill{Color}SystemAttentionDimmed";
        public const string FillColorSystemCriticalDimmed = $"Fill{Color}SystemCriticalDimmed";
        public const string FillColorSystemInfoDimmed = $"Fill{Color}SystemInfoDimmed";

        /// <summary>
        /// Written out as literals with "FillColorBrush", so they never contain "SolidColorBrush"
        /// and changing the private Color text leaves them as they are.
        /// </summary>
        public const string FillColorOtherAppsRalreRa = "FillColorBrushOtherAppsRalreRa";
        public const string FillColorOtherAppsEvriLix = "FillColorBrushOtherAppsEvriLix";
        public const string FillColorOtherAppsRalreRaSecondary = "FillColorBrushOtherAppsRalreRaSecondary";
        public const string FillColorOtherAppsEvriLixSecondary = "FillColorBrushOtherAppsEvriLixSecondary";
        public const string FillColorOtherAppsRalreRaTertiary = "FillColorBrushOtherAppsRalreRaTertiary";
        public const string FillColorOtherAppsEvriLixTertiary = "FillColorBrushOtherAppsEvriLixTertiary";

        /// <summary>
        /// A plain literal, also unaffected by the Color text.
        /// </summary>
        public const string Elevation = "ElevationBrush";
    }
}
