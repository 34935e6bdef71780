/*
 * Processor exception tied to a request command, with a fixed invalid certificate message.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal class HttpProcessorInvalidCertificateException(HttpRequestCommand request)
    : HttpProcessorException(request, "Invalid certificate");
