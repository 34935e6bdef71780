/*
 * Collects the CSS selectors, class names, attribute and style property names and numeric defaults
 * that the modal parsing code matches against parsed HTML. Most selectors pair a tag with a "bz-"
 * class or an id, and ElementSelector is built when the type is initialized from
 * RecognizedClasses, so adding a class to that array also widens the selector.
 */
namespace BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing;

/// <summary>
/// Contains selectors and constants used internally in the Braze localization parser.
/// </summary>
internal static class HtmlConstants
{
    /// <summary>
    /// This is a descendant selector, so it matches a div.bz-sctn at any depth under div.bz-modal,
    /// not only direct children.
    /// </summary>
    public const string ContentSectionSelector = "div.bz-modal div.bz-sctn";
    public const string ModalSelector = "div.bz-modal";
    public const string PropertiesScriptSelector = "script#blank-modal-script";
    public const string StylesheetSelector = "style#blank-modal-styles";
    public const string CloseButtonSelector = "button.bz-close-btn";
    public const string FormSelector = "input, select, fieldset";
    public const string HtmlCodeBlockSelector = "div.bz-html-code-block";
    public const string RowSelector = "div.bz-row";
    public const string ColumnSelector = "div.bz-column";
    public const string PageClass = "bz-page";
    public const string PageIdAttribute = "page-id";
    public const string PageSelector = "div.bz-page";
    public const string ActivePageClass = "active";
    public const string PageScriptIdSuffix = "-script";
    public const string PageStylesIdSuffix = "-styles";
    public const string SpacerClass = "bz-spacer";
    public const string TitleClass = "bz-title";
    public const string TextClass = "bz-text";
    public const string ImageClass = "bz-img";
    public const string ButtonClass = "bz-btn";
    public const string HyperlinkClass = "bz-link";
    public const string HyperlinkSelector = "a.bz-link";
    /// <summary>
    /// The [id] part tests only that the attribute is present, so links with any id value match,
    /// including an empty one.
    /// </summary>
    public const string HyperlinkWithIdSelector = "a.bz-link[id]";
    public const string SourceAttribute = "src";
    public const string AlternativeTextAttribute = "alt";
    public const string HyperlinkTargetAttribute = "href";
    public const string IdSelectorPrefix = "#";
    public const string HeightProperty = "height";
    public const string ColorProperty = "color";
    public const string PixelSuffix = "px";

    public const int DefaultSpacerHeight = 20;
    public const int DarkestFooterGrey = 96;
    public const int LightestFooterGrey = 208;

    public const string HyperlinkTrackingSuffix = "§sbc=";

    public static readonly string[] RecognizedClasses =
    [
        SpacerClass,
        TitleClass,
        TextClass,
        ImageClass,
        ButtonClass,
        HyperlinkClass
    ];

    /// <summary>
    /// Gives ".bz-spacer, .bz-title, .bz-text, .bz-img, .bz-btn, .bz-link". It must stay declared
    /// below RecognizedClasses, because static initializers run in text order and the array would
    /// otherwise still be null here.
    /// </summary>
    public static readonly string ElementSelector = string.Join(", ", RecognizedClasses.Select(c => $".{c}"));
}
