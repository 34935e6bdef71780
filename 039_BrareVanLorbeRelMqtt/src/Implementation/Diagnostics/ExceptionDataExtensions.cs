/*
 * Copies details of an inner exception into an exception's Data dictionary under fixed keys. Every
 * exception gets its type name and message. A WebException adds its status and response type, and
 * a SocketException adds its error codes.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Diagnostics;

internal static class ExceptionDataExtensions
{
    public const string InnerExceptionTypeKey = "InnerExceptionType";
    public const string InnerExceptionMessageKey = "InnerExceptionMessage";
    public const string WebStatusKey = "WebStatus";
    public const string WebResponseTypeKey = "WebResponseType";
    public const string SocketErrorCodeKey = "SocketErrorCode";
    public const string SocketNativeErrorCodeKey = "SocketNativeErrorCode";

    public static void RecordInnerException(this IDictionary data, Exception inner)
    {
        data[InnerExceptionTypeKey] = inner.GetType().FullName;
        data[InnerExceptionMessageKey] = inner.Message;

        switch (inner)
        {
            case WebException web:
                data[WebStatusKey] = web.Status.ToString();
                // Response is null when no response arrived, so the key is still written but holds
                // null.
                data[WebResponseTypeKey] = web.Response?.GetType().FullName;
                break;

            case SocketException socket:
                data[SocketErrorCodeKey] = socket.ErrorCode;
                data[SocketNativeErrorCodeKey] = socket.NativeErrorCode;
                break;
        }
    }
}
