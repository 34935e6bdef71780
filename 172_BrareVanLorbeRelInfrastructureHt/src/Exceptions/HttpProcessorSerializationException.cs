/*
 * Processor exception tied to a request command, with a fixed response serialization error
 * message.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal class HttpProcessorSerializationException(HttpRequestCommand request) 
    : HttpProcessorException(request, "Error serializing response");
