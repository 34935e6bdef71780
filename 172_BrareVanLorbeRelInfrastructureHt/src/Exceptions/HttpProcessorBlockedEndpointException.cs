/*
 * Exception for a request whose endpoint is blocked, carrying a fixed message plus the request
 * diagnostics.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal class HttpProcessorBlockedEndpointException : HttpProcessorException
{
    public HttpProcessorBlockedEndpointException(HttpRequestCommand request) : base(request, "All domains blocked")
    {
    }
}
