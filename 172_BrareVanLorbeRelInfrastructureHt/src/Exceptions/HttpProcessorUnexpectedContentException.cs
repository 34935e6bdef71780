/*
 * Processor exception tied to a request command, with a fixed unexpected response message.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal class HttpProcessorUnexpectedContentException(HttpRequestCommand request) 
    : HttpProcessorException(request, "Unexpected response");
