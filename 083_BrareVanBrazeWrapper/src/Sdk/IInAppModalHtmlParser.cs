using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages;

namespace BrareVan.BrazeWrapper.Sdk;

/// <summary>
/// Parses the HTML payload of in-app modal messages into a structured model.
/// </summary>
public interface IInAppModalHtmlParser
{
    /// <summary>
    /// Parses raw modal HTML into its structured representation.
    /// </summary>
    /// <param name="htmlPayload">Raw HTML from the modal dialog <c>Message</c> field.</param>
    /// <returns>Structured data.</returns>
    ParsedModalPages ParseMessage(string htmlPayload);
}
