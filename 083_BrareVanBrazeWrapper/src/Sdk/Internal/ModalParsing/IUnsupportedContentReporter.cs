using System.Collections.Generic;
using AngleSharp.Dom;
using BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Script;

namespace BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing;

/// <summary>
/// Handles unsupported HTML content encountered during in-app message parsing: reports it
/// to the consumer's unsupported-content callback and logs it for diagnostics.
/// </summary>
internal interface IUnsupportedContentReporter
{
    /// <summary>
    /// Reports a parsed element that did not map to any supported <see cref="Embryo"/> type.
    /// </summary>
    /// <param name="content">The unsupported HTML element that was encountered.</param>
    /// <param name="propertiesById">The message's <c>data-property</c> declarations, keyed by property ID.</param>
    void ReportUnsupportedContent(IElement content, IReadOnlyDictionary<string, ElementProperties> propertiesById);
}
