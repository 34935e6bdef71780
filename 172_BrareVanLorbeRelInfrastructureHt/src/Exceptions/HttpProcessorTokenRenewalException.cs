/*
 * Processor exception tied to a request command, with a fixed message saying the token renewal
 * attempt failed.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal class HttpProcessorTokenRenewalException(HttpRequestCommand request)
    : HttpProcessorException(request, "HTTP request was unable to complete due to token renewal attempt failure");
