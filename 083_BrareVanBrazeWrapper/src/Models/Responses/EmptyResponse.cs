using BrareVan.BrazeWrapper.Models.Abstract;

namespace BrareVan.BrazeWrapper.Models.Responses;

/// <summary>
/// Represents a response returned with 200 OK status without body.
/// </summary>
internal record EmptyResponse : BaseHttpResponsePayload;
