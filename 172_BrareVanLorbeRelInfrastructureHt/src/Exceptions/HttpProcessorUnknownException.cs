/*
 * Processor exception tied to a request command, with a fixed message saying the failure reason is
 * unknown.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal class HttpProcessorUnknownException(HttpRequestCommand request) 
    : HttpProcessorException(request, "HTTP request failed due to unknown reason");
