/*
 * Turns parsed HTML elements of an in-app modal into content models. ToInAppMessageElement picks a
 * builder from the element's recognized bz-* class, and each builder uses the element id to look
 * up parsed properties and styles in the dictionaries passed in. Text builders first rewrite link
 * hrefs in the live element from the REDIRECT and LOG_CLICK events, then convert a clone to
 * Markdown and collapse the original's text for the plain version. Because links are rewritten in
 * place, building an element changes the source document. GetPageId walks up the tree to find the
 * enclosing page.
 */
using System.Drawing;
using AngleSharp.Dom;

using BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing;
using BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Script;
using BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Stylesheet;
using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;
using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements.ButtonActions;
using ReverseMarkdown;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

internal static class ElementExtensions
{
    /// <summary>
    /// Inclusive bounds that each RGB channel of a text colour must fall within for the text to
    /// count as a footer.
    /// </summary>
    private const byte FooterGreyMinimum = 96;
    private const byte FooterGreyMaximum = 208;

    public static ContentElement? ToInAppMessageElement(
        this IElement element,
        Converter markdownConverter,
        IReadOnlyDictionary<string, ElementProperties> propertiesById,
        IReadOnlyDictionary<string, ElementStyle> stylesById)
    {
        // The match follows the order of RecognizedClasses, not the element's own class order, so
        // an element with several recognized classes takes the first one listed there. The result
        // is null when no class matches, or for a bz-link nested inside a recognized element,
        // which is left to that enclosing element. Example: a bz-text styled (128, 128, 128)
        // becomes a Footer, while (0, 0, 0) becomes a Paragraph.
        return HtmlConstants.RecognizedClasses.FirstOrDefault(element.ClassList.Contains) switch
        {
            "bz-spacer" => element.ToSpacerElement(stylesById),
            "bz-title" => element.ToHeaderElement(markdownConverter),
            "bz-text" when element.IsFooter(stylesById) => element.ToFooterElement(markdownConverter, propertiesById),
            "bz-text" => element.ToParagraphElement(markdownConverter, propertiesById),
            "bz-img" => element.ToImageElement(propertiesById),
            "bz-btn" => element.ToButtonElement(propertiesById),
            "bz-link" when element.HasRecognizedAncestor() is false => element.ToHyperlinkParagraphElement(markdownConverter, propertiesById),
            _ => null,
        };
    }

    public static Spacer ToSpacerElement(
        this IElement element,
        IReadOnlyDictionary<string, ElementStyle> stylesById)
    {
        // A missing id becomes empty, so the style lookup uses the empty key and usually falls
        // back to the default height.
        var elementId = element.Id ?? string.Empty;

        return new Spacer
        {
            Id = elementId,
            Height = stylesById.GetValueOrDefault(elementId)?.HeightInPixels ?? HtmlConstants.DefaultSpacerHeight,
        };
    }

    public static Header ToHeaderElement(
        this IElement element,
        Converter markdownConverter)
    {
        var markdownContent = element.CloneWithRenderedWhiteSpace();

        return new Header
        {
            Id = element.Id ?? string.Empty,
            MarkdownText = markdownConverter.Convert(markdownContent.InnerHtml).Trim(),
            PlainText = ElementWhiteSpaceNormalizer.CollapseWhiteSpace(element.TextContent).Trim(),
        };
    }

    public static Paragraph ToParagraphElement(
        this IElement element,
        Converter markdownConverter,
        IReadOnlyDictionary<string, ElementProperties> propertiesById)
    {
        // Hrefs must be rewritten before cloning so the Markdown carries the new targets;
        // PlainText reads only text and is unaffected.
        element.UpdateHyperlinks(propertiesById);

        var markdownContent = element.CloneWithRenderedWhiteSpace();

        return new Paragraph
        {
            Id = element.Id ?? string.Empty,
            MarkdownText = markdownConverter.Convert(markdownContent.InnerHtml).Trim(),
            PlainText = ElementWhiteSpaceNormalizer.CollapseWhiteSpace(element.TextContent).Trim(),
        };
    }

    public static Footer ToFooterElement(
        this IElement element,
        Converter markdownConverter,
        IReadOnlyDictionary<string, ElementProperties> propertiesById)
    {
        element.UpdateHyperlinks(propertiesById);

        var markdownContent = element.CloneWithRenderedWhiteSpace();

        return new Footer
        {
            Id = element.Id ?? string.Empty,
            MarkdownText = markdownConverter.Convert(markdownContent.InnerHtml).Trim(),
            PlainText = ElementWhiteSpaceNormalizer.CollapseWhiteSpace(element.TextContent).Trim(),
        };
    }

    /// <summary>
    /// Used for a bz-link standing alone, so OuterHtml is converted to keep the anchor itself,
    /// unlike the other builders, which convert only the inner content.
    /// </summary>
    public static Paragraph ToHyperlinkParagraphElement(
        this IElement hyperlink,
        Converter markdownConverter,
        IReadOnlyDictionary<string, ElementProperties> propertiesById)
    {
        hyperlink.UpdateHyperlink(propertiesById);

        var markdownContent = hyperlink.CloneWithRenderedWhiteSpace();

        return new Paragraph
        {
            Id = hyperlink.Id ?? string.Empty,
            MarkdownText = markdownConverter.Convert(markdownContent.OuterHtml).Trim(),
            PlainText = ElementWhiteSpaceNormalizer.CollapseWhiteSpace(hyperlink.TextContent).Trim(),
        };
    }

    public static Image? ToImageElement(
        this IElement element,
        IReadOnlyDictionary<string, ElementProperties> propertiesById)
    {
        // A missing or relative src yields no image at all rather than an image with no source.
        if (Uri.TryCreate(element.GetAttribute("src"), UriKind.Absolute, out var source) is false)
        {
            return null;
        }

        var elementId = element.Id ?? string.Empty;
        var properties = propertiesById.GetValueOrDefault(elementId);
        var accessibilityText = element.GetAttribute("alt");

        return new()
        {
            Id = elementId,
            Source = source,
            AccessibilityText = string.IsNullOrEmpty(accessibilityText) ? null : accessibilityText,
            Actions = properties?.GetActions() ?? [],
        };
    }

    public static Button ToButtonElement(
        this IElement element,
        IReadOnlyDictionary<string, ElementProperties> propertiesById)
    {
        var elementId = element.Id ?? string.Empty;
        var properties = propertiesById.GetValueOrDefault(elementId);

        return new Button
        {
            Id = elementId,
            Label = ElementWhiteSpaceNormalizer.CollapseWhiteSpace(element.TextContent).Trim(),
            Actions = properties?.GetActions() ?? [],
        };
    }

    /// <summary>
    /// False when no style or no colour is found for the id; otherwise all three channels must be
    /// in range, so (128, 128, 220) is not a footer because blue exceeds 208.
    /// </summary>
    private static bool IsFooter(this IElement element, IReadOnlyDictionary<string, ElementStyle> stylesById) =>
        stylesById.GetValueOrDefault(element.Id ?? string.Empty)?.Color is { } color &&
        IsWithinFooterGreyRange(color.R) &&
        IsWithinFooterGreyRange(color.G) &&
        IsWithinFooterGreyRange(color.B);

    private static bool IsWithinFooterGreyRange(byte channel) =>
        channel is >= FooterGreyMinimum and <= FooterGreyMaximum;

    /// <summary>
    /// The search starts at the parent, so the element's own classes are not checked. It returns
    /// empty when there is no bz-page ancestor or that ancestor has no page-id attribute.
    /// </summary>
    public static string GetPageId(this IElement element)
    {
        var ancestor = element.ParentElement;

        while (ancestor is not null)
        {
            if (ancestor.ClassList.Contains("bz-page"))
            {
                return ancestor.GetAttribute("page-id") ?? string.Empty;
            }

            ancestor = ancestor.ParentElement;
        }

        return string.Empty;
    }

    private static bool HasRecognizedAncestor(this IElement element)
    {
        var ancestor = element.ParentElement;

        while (ancestor is not null)
        {
            if (HtmlConstants.RecognizedClasses.Any(ancestor.ClassList.Contains))
            {
                return true;
            }

            ancestor = ancestor.ParentElement;
        }

        return false;
    }

    private static void UpdateHyperlinks(this IElement element, IReadOnlyDictionary<string, ElementProperties> propertiesById)
    {
        // Only anchors with the bz-link class and an id are rewritten; other links keep their
        // href.
        foreach (var hyperlink in element.QuerySelectorAll("a.bz-link[id]").OfType<IElement>())
        {
            hyperlink.UpdateHyperlink(propertiesById);
        }
    }

    private static void UpdateHyperlink(this IElement hyperlink, IReadOnlyDictionary<string, ElementProperties> propertiesById)
    {
        // Links without an id or without parsed properties are left untouched.
        if (string.IsNullOrEmpty(hyperlink.Id) || propertiesById.GetValueOrDefault(hyperlink.Id) is not { } properties)
        {
            return;
        }

        var target = hyperlink.GetHyperlinkTarget(properties).AppendTrackingSuffix(properties);

        // When both the redirect and the existing href are empty, no suffix is added and the href
        // attribute is not set.
        if (string.IsNullOrEmpty(target) is false)
        {
            hyperlink.SetAttribute("href", target);
        }
    }

    private static string GetHyperlinkTarget(this IElement hyperlink, ElementProperties properties)
    {
        // A non-empty REDIRECT value takes precedence over the href already in the markup.
        var redirect = properties.GetEventValue("REDIRECT");

        return string.IsNullOrEmpty(redirect) is false
            ? redirect
            : hyperlink.GetAttribute("href") ?? string.Empty;
    }

    private static string AppendTrackingSuffix(this string target, ElementProperties properties)
    {
        // Example: target "T" with LOG_CLICK value "abc" gives "T§sbc=abc"; an empty target or a
        // missing or empty LOG_CLICK value returns the target unchanged.
        if (string.IsNullOrEmpty(target) || properties.GetEventValue("LOG_CLICK") is not { Length: > 0 } trackingEvents)
        {
            return target;
        }

        return target + "§sbc=" + trackingEvents;
    }

    /// <summary>
    /// Scans events of all handlers in order and returns the value of the first whose type matches,
    /// or null if none does.
    /// </summary>
    private static string? GetEventValue(this ElementProperties properties, string eventType) => properties
        .OnClickContract
        .SelectMany(handler => handler.Events)
        .FirstOrDefault(scriptEvent => scriptEvent.EventType == eventType)?
        .Value;
}
