/*
 * Processor exception tied to a request command, with a fixed request timed out message.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal class HttpProcessorTimeoutException(HttpRequestCommand request)
    : HttpProcessorException(request, "Request timed out");
