/*
 * An MQTT client exception type. When built with an inner exception, it copies that exception's
 * type and message into `Data`, and for web or socket failures it also copies the status or error
 * codes, so logs keep these details without unwrapping the exception.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace BrareVan.LorbeRel.Security.Mqtt;

public class MqttClientException : Exception
{
    public MqttClientException()
    {
    }

    public MqttClientException(string message)
        : base(message)
    {
    }

    public MqttClientException(string message, Exception inner)
        : base(message, inner)
    {
        AddExceptionDetails(inner);
    }

    private void AddExceptionDetails(Exception exception)
    {
        // `Data.Add` throws on a duplicate key; each key is added once, because only the
        // constructor calls this method.
        Data.Add("InnerExceptionType", exception.GetType().FullName);
        Data.Add("InnerExceptionMessage", exception.Message);

        switch (exception)
        {
            case WebException webException:
                Data.Add("WebStatus", webException.Status.ToString());
                Data.Add("WebResponseType", webException.Response?.GetType().FullName);
                break;
            case SocketException socketException:
                Data.Add("SocketErrorCode", socketException.ErrorCode);
                Data.Add("SocketNativeErrorCode", socketException.NativeErrorCode);
                break;
        }
    }
}
