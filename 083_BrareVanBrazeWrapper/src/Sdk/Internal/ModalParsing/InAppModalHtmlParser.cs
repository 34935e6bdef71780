/*
 * Parses an in-app message HTML payload into one or more pages, each with modal metadata and a
 * list of content elements. ParseMessage picks the path: if the document has any div.bz-page, each
 * page is parsed on its own, with its script and stylesheet found by id from the page-id
 * attribute; otherwise the whole document is one page using the blank-modal script and styles. For
 * each page, the properties script is parsed into a dictionary keyed by element id. That
 * dictionary goes to the unsupported-content reporter, the metadata parser and element extraction,
 * and element extraction also gets the page's styles. A missing script, stylesheet or content
 * section is logged and replaced by an empty result, while a missing single-page modal or an
 * unparsed active page throws BrazeProcessingException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Http.Exceptions;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Extensions;
using BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Script;
using BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Stylesheet;
using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages;
using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;
using ReverseMarkdown;

namespace BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing;

internal class InAppModalHtmlParser : IInAppModalHtmlParser
{
    private readonly IHtmlParser _documentParser;
    /// <summary>
    /// Not used here directly; it is handed to ToInAppMessageElement for each element.
    /// </summary>
    private readonly Converter _markdownConverter;
    private readonly ElementPropertiesExtractor _propertiesExtractor;
    private readonly IUnsupportedContentReporter _unsupportedContentReporter;
    private readonly ILogger<InAppModalHtmlParser> _logger;

    public InAppModalHtmlParser(
        IHtmlParser documentParser,
        Converter markdownConverter,
        ElementPropertiesExtractor propertiesExtractor,
        IUnsupportedContentReporter unsupportedContentReporter,
        ILogger<InAppModalHtmlParser> logger)
    {
        _documentParser = documentParser;
        _markdownConverter = markdownConverter;
        _propertiesExtractor = propertiesExtractor;
        _unsupportedContentReporter = unsupportedContentReporter;
        _logger = logger;
    }

    /// <summary>
    /// One or more div.bz-page elements select the multi-page path. For example, two such divs give
    /// up to two pages, and any page without a modal is dropped. With none, the document's
    /// div.bz-modal becomes the only page.
    /// </summary>
    public ParsedModalPages ParseMessage(string htmlPayload)
    {
        var document = _documentParser.ParseDocument(htmlPayload);
        var pageElements = document.QuerySelectorAll("div.bz-page").ToArray();

        return pageElements.Length != 0
            ? ParseMultiPageMessage(document, pageElements)
            : ParseSinglePageMessage(document);
    }

    private ParsedModalPages ParseSinglePageMessage(IDocument document)
    {
        // Without a modal there is nothing to build, so this path fails outright instead of
        // returning zero pages.
        var modal = document.QuerySelector("div.bz-modal")
            ?? throw new BrazeProcessingException("In-app message HTML has no modal section.");

        // A null page id makes any missing-content warning use the wording that names no page.
        var propertiesById = ExtractProperties(document.QuerySelector("script#blank-modal-script"), null);
        // The descendant selector counts only a section inside the modal, and the first match is
        // taken.
        var contentSection = document.QuerySelector("div.bz-modal div.bz-sctn");

        if (contentSection != null)
        {
            _unsupportedContentReporter.ReportUnsupportedContent(contentSection, propertiesById);
        }

        var page = new Page
        {
            PageId = modal.GetPageId(),
            Metadata = ParseModalMetadata(modal, propertiesById),
            Elements = ExtractPageElements(
                contentSection, propertiesById, document.QuerySelector("style#blank-modal-styles"), null),
        };

        return new ParsedModalPages
        {
            Pages = [page],
            ActivePageId = page.PageId,
        };
    }

    private ParsedModalPages ParseMultiPageMessage(IDocument document, IElement[] pageElements)
    {
        // The active id comes from the raw page elements before parsing, so it can name a page
        // that is skipped later; the check below catches that.
        var activePageId = GetActivePageId(pageElements);
        // TryParsePage returns null for pages without a modal, and OfType drops those while
        // keeping document order.
        var pages = pageElements
            .Select(pageElement => TryParsePage(document, pageElement))
            .OfType<Page>()
            .ToArray();

        // This also throws when every page was skipped, because All over an empty array is true.
        if (pages.All(page => page.PageId != activePageId))
        {
            throw new BrazeProcessingException("Active page '" + activePageId + "' is unsupported or absent.");
        }

        return new ParsedModalPages
        {
            Pages = pages,
            ActivePageId = activePageId,
        };
    }

    private Page? TryParsePage(IDocument document, IElement pageElement)
    {
        // A missing page-id becomes empty, so the lookups below then search for the ids "-script"
        // and "-styles".
        var pageId = pageElement.GetAttribute("page-id") ?? string.Empty;
        var modal = pageElement.QuerySelector("div.bz-modal");

        if (modal == null)
        {
            _logger.LogWarning("In-app message page {PageId} has no modal section; page is skipped", pageId);
            return null;
        }

        // The script and stylesheet are looked up across the whole document, not inside the page
        // element. For example, page-id "p2" uses the elements with ids p2-script and p2-styles.
        var propertiesById = ExtractProperties(document.GetElementById(pageId + "-script"), pageId);
        var contentSection = pageElement.QuerySelector("div.bz-modal div.bz-sctn");

        if (contentSection != null)
        {
            _unsupportedContentReporter.ReportUnsupportedContent(contentSection, propertiesById);
        }

        return new Page
        {
            PageId = pageId,
            Metadata = ParseModalMetadata(modal, propertiesById),
            Elements = ExtractPageElements(
                contentSection,
                propertiesById,
                document.GetElementById(pageId + "-styles"),
                pageId),
        };
    }

    /// <summary>
    /// The first page with class active wins, and with none the first page is used. The caller only
    /// calls this with a non-empty array, so index 0 exists. A missing page-id yields an empty
    /// string.
    /// </summary>
    private static string GetActivePageId(IElement[] pageElements) =>
        (pageElements.FirstOrDefault(page => page.ClassList.Contains("active")) ?? pageElements[0])
            .GetAttribute("page-id") ?? string.Empty;

    private static ModalMetadata ParseModalMetadata(
        IElement modal, IReadOnlyDictionary<string, ElementProperties> scriptProperties)
    {
        // Metadata properties are keyed by the modal's own id. A modal with no id, or with no
        // entry, gets display type Modal, no background image source, and a close button only if
        // button.bz-close-btn is present.
        var properties = modal.Id == null ? null : scriptProperties.GetValueOrDefault(modal.Id);

        return new ModalMetadata
        {
            DisplayType = properties != null ? properties.GetDisplayType() : InAppModalType.Modal,
            BackgroundImageSource = properties?.GetBackgroundImageSource(),
            HasCloseButton = modal.QuerySelector("button.bz-close-btn") != null,
        };
    }

    private ContentElement[] ExtractPageElements(
        IElement? contentSection,
        IReadOnlyDictionary<string, ElementProperties> scriptProperties,
        IElement? stylesheet,
        string? pageId)
    {
        // With no content section, the stylesheet is never parsed and the page gets an empty
        // element array.
        if (contentSection == null)
        {
            _logger.LogWarning("In-app message HTML has no content section, returning no elements");
            return [];
        }

        var stylesById = ExtractStyles(stylesheet, pageId);
        // Each element matching HtmlConstants.ElementSelector is converted on its own.
        // Unrecognised or failing ones come back null and are dropped, so one bad element does not
        // lose the page.
        var elements = contentSection.QuerySelectorAll(HtmlConstants.ElementSelector)
            .Select(element => ExtractElement(element, scriptProperties, stylesById))
            .OfType<ContentElement>()
            .ToArray();

        if (elements.Length == 0)
        {
            _logger.LogWarning("In-app message HTML yielded no elements, returning empty result");
        }
        else
        {
            _logger.LogDebug("Extracted {ElementCount} elements from in-app message HTML", elements.Length);
        }

        return elements;
    }

    private ContentElement? ExtractElement(
        IElement element,
        IReadOnlyDictionary<string, ElementProperties> propertiesById,
        IReadOnlyDictionary<string, ElementStyle> stylesById)
    {
        // Any exception from conversion is logged and turned into null so the remaining elements
        // are still extracted.
        try
        {
            var contentElement = element.ToInAppMessageElement(_markdownConverter, propertiesById, stylesById);

            if (contentElement == null)
            {
                _logger.LogWarning(
                    "In-app message element {ElementId} could not be extracted as any known element type", element.Id);
            }

            return contentElement;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "In-app message element {ElementId} extraction failed", element.Id);
            return null;
        }
    }

    /// <summary>
    /// When the script is absent, this returns an empty dictionary instead of null, so lookups by
    /// id still work and simply find nothing.
    /// </summary>
    private IReadOnlyDictionary<string, ElementProperties> ExtractProperties(IElement? script, string? pageId)
    {
        if (script != null)
        {
            return _propertiesExtractor.ExtractFromScript(script.TextContent);
        }

        LogMissingContent("properties script", "will not have actions", pageId);
        // Ordinal comparison means element ids match case-sensitively.
        return new Dictionary<string, ElementProperties>(StringComparer.Ordinal);
    }

    private IReadOnlyDictionary<string, ElementStyle> ExtractStyles(IElement? stylesheet, string? pageId)
    {
        if (stylesheet != null)
        {
            return ElementStylesExtractor.ExtractFromStylesheet(stylesheet.TextContent);
        }

        LogMissingContent("stylesheet", "will use default sizing", pageId);
        return new Dictionary<string, ElementStyle>(StringComparer.Ordinal);
    }

    /// <summary>
    /// A null page id means a single-page payload and selects the wording without a page. For
    /// example, ("stylesheet", "will use default sizing", "p2") logs that page p2 has no stylesheet
    /// and its elements will use default sizing.
    /// </summary>
    private void LogMissingContent(string contentType, string consequence, string? pageId)
    {
        if (pageId == null)
        {
            _logger.LogWarning(
                "In-app message HTML has no {ContentType}, elements {Consequence}", contentType, consequence);
            return;
        }

        _logger.LogWarning(
            "In-app message page {PageId} has no {ContentType}, its elements {Consequence}",
            pageId, contentType, consequence);
    }
}
