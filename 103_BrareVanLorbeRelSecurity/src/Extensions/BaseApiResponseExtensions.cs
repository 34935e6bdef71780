/*
 * Builds a three-key analytics dictionary from an API response: the message, the log level, and a
 * DebugData anonymous object holding the response's ErrorType and StatusCode plus the given
 * endpoint.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Http;
using BrareVan.LorbeRel.Security.UserData.Models;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Security.Extensions;

public static class BaseApiResponseExtensions
{
    public static Dictionary<string, object> ToDevAnalyticsPayload(this BaseApiResponse response, string message, LogLevel logLevel, string endpoint)
    {
        return new Dictionary<string, object>
        {
            { "Message", message },
            { "LogLevel", logLevel },
            { "DebugData", new { response.ErrorType, response.StatusCode, Endpoint = endpoint } }
        };
    }
}
