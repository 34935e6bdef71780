/*
 * Builds a processor exception for a request whose socket connection failed, adding the socket
 * error code as diagnostic data when one is available.
 */
using System;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Authentication;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal sealed class HttpProcessorConnectionException : HttpProcessorException
{
    public HttpProcessorConnectionException(HttpRequestCommand request)
        : base(request, "Error during socket connection")
    {
        if (request.State.Exception is SocketException socketException)
        {
            // Only a SocketException in the request state yields a code; any other failure leaves
            // Data without this key.
            Data["Http.SocketErrorCode"] = socketException.SocketErrorCode;
        }
    }
}
