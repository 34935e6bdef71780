/*
 * Processor exception tied to a request command, with a fixed invalid-or-expired token message.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal class HttpProcessorInvalidTokenException(HttpRequestCommand request)
    : HttpProcessorException(request, "Invalid or expired token");
