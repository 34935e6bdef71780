/*
 * Processor exception tied to a request command, with a fixed no internet connection message.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal class HttpProcessorNoInternetException(HttpRequestCommand request) 
    : HttpProcessorException(request, "No internet connection");
