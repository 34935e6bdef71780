/*
 * Processor exception tied to a request command, with a fixed message about a VPN connection state
 * change.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal class HttpProcessorVpnChangingException(HttpRequestCommand request) 
    : HttpProcessorException(request, "HTTP request failed due to VPN connection state change");
