/*
 * Logs warnings for content in a page's content section that cannot be rendered, and for on-click
 * data that will be skipped; it returns nothing and changes nothing. The parser calls it once per
 * page, after parsing the properties script and before extracting elements. Each markup check
 * warns at most once per call, whatever the number of matches. The event checks warn once per
 * offending event and cover every properties entry, including ones for elements outside the
 * content section.
 */
using System.Collections.Generic;
using System.Linq;
using AngleSharp.Dom;
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Sdk.Extensions;
using BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Script;

namespace BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing;

internal class UnsupportedContentReporter : IUnsupportedContentReporter
{
    private readonly ILogger<UnsupportedContentReporter> _logger;

    public UnsupportedContentReporter(ILogger<UnsupportedContentReporter> logger) => _logger = logger;

    public void ReportUnsupportedContent(IElement content, IReadOnlyDictionary<string, ElementProperties> propertiesById)
    {
        // A single warning covers any number of inputs, selects or fieldsets.
        if (content.QuerySelector("input, select, fieldset") != null)
        {
            _logger.LogWarning("In-app message HTML contains form elements; form rendering is not supported");
        }

        if (content.QuerySelector("div.bz-html-code-block") != null)
        {
            _logger.LogWarning("In-app message HTML contains a custom HTML code block; code block rendering is not supported");
        }

        if (HasMultiColumnRow(content))
        {
            _logger.LogWarning("In-app message HTML contains a multi-column row; multi-column layout is not supported");
        }

        // Which events count as unsupported or malformed is decided by the extension methods
        // called on each entry.
        foreach (var properties in propertiesById.Values)
        {
            foreach (var eventType in properties.GetUnsupportedEventTypes())
            {
                _logger.LogWarning("In-app message HTML contains an on-click event {EventType}; that event type is not supported", eventType);
            }

            foreach (var malformedRedirect in properties.GetMalformedRedirectEvents())
            {
                _logger.LogWarning(
                    "In-app message HTML contains a malformed REDIRECT event with target {Target} and action {Action}; the redirect is skipped"
                    , malformedRedirect.Value, malformedRedirect.Action);
            }

            foreach (var malformedLogClick in properties.GetMalformedLogClickEvents())
            {
                _logger.LogWarning("In-app message HTML contains a LOG_CLICK event with no tracking value; the click is skipped");
            }

            foreach (var malformedGoToPage in properties.GetMalformedGoToPageEvents())
            {
                _logger.LogWarning("In-app message HTML contains a GO_TO_PAGE event with no target page id; the navigation is skipped");
            }
        }
    }

    /// <summary>
    /// A row counts as multi-column when it has more than one div.bz-column at any depth. For
    /// example, a row with two columns warns, and a row with one does not.
    /// </summary>
    private static bool HasMultiColumnRow(IElement content) =>
        content.QuerySelectorAll("div.bz-row")
            .Any(row => row.QuerySelectorAll("div.bz-column").Length > 1);
}
