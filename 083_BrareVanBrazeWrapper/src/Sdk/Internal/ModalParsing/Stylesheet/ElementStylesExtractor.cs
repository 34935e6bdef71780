/*
 * Reads a page's stylesheet text and builds a map from element id to a pixel height and a color.
 * Only style rules whose whole selector is a single id, such as #title, are kept; class, compound
 * or grouped selectors are ignored. Any height that is not a whole number of pixels, or any color
 * that is not a color value, becomes null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using AngleSharp.Css.Dom;
using AngleSharp.Css.Parser;
using AngleSharp.Css.Values;

namespace BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Stylesheet;

internal record ElementStyle
{
    public int? HeightInPixels { get; init; }

    public Color? Color { get; init; }
}

internal static partial class ElementStylesExtractor
{
    private static readonly CssParser _cssParser = new();

    public static IReadOnlyDictionary<string, ElementStyle> ExtractFromStylesheet(string stylesheetContent)
    {
        var stylesById = new Dictionary<string, ElementStyle>(StringComparer.Ordinal);

        foreach (var rule in _cssParser.ParseStyleSheet(stylesheetContent).Rules.OfType<ICssStyleRule>())
        {
            if (rule.SelectorText is { } selector && SimpleIdSelector().IsMatch(selector))
            {
                // Drops the leading '#', so "#btn-1" is stored as "btn-1"; a later rule for the
                // same id replaces the earlier one.
                var elementId = selector["#".Length..];
                stylesById[elementId] = new ElementStyle()
                {
                    HeightInPixels = ParsePixelLength(rule.Style.GetPropertyValue("height")),
                    Color = GetColorFromCss(rule.Style.GetProperty("color")),
                };
            }
        }

        return stylesById;
    }

    /// <summary>
    /// A missing property or a non-color value gives null.
    /// </summary>
    private static Color? GetColorFromCss(ICssProperty? property) =>
        property?.RawValue is CssColorValue colorValue
        ? Color.FromArgb(colorValue.A, colorValue.R, colorValue.G, colorValue.B)
        : null;

    /// <summary>
    /// "48px" gives 48, while "2.5px", "50%" or an empty value give null.
    /// </summary>
    private static int? ParsePixelLength(string value) =>
        value.EndsWith("px", StringComparison.Ordinal)
        && int.TryParse(value[..^"px".Length], out var pixels)
        ? pixels
        : null;

    [GeneratedRegex("^#[\\w-]+$", RegexOptions.None, "en-US")]
    private static partial Regex SimpleIdSelector();
}
