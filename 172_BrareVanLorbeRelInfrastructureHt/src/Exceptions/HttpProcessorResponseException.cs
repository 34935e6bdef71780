/*
 * Processor exception tied to a request command, with a fixed server error response message.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal class HttpProcessorResponseException(HttpRequestCommand request)
    : HttpProcessorException(request, "Server returned an error response");
