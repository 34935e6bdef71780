/*
 * Flattens an HTTP request command into a dictionary of diagnostic values whose keys all start
 * with "Http.". Build fills it in a fixed order: request target, timing and DNS properties,
 * result, then error details. Nullable values that are absent are stored as "N/A", so each key is
 * present whatever state the request reached.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;

namespace BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

internal static class AdditionalContentBuilder
{
    /// <summary>
    /// Stored in place of any nullable value that is null, so consumers always find the key with a
    /// readable value.
    /// </summary>
    private const string NoInfo = "N/A";
    private const string HttpPrefix = "Http.";
    
    public static Dictionary<string, object> Build(HttpRequestCommand request)
    {
        var content = new Dictionary<string, object>();
        
        AddRequestData(content, request);
        AddRequestProperties(content, request.State.Properties);
        AddResultData(content, request.State);
        AddErrorData(content, request.State);

        return content;
    }

    private static void AddErrorData(IDictionary<string, object> content, HttpRequestState state)
    {
        SetData(nameof(state.ErrorType), state.ErrorType.ToString(), content);
        // When no error object was recorded, both the code and the message fall back to NoInfo
        // rather than being left out.
        SetData("ErrorCode", state.Error?.Code.ToString() ?? NoInfo, content);
        SetData("ErrorMessage", state.Error?.Message ?? NoInfo, content);
    }

    private static void AddRequestData(IDictionary<string, object> content, HttpRequestCommand request)
    {
        SetData(nameof(request.ResourceUri), request.ResourceUri, content);
        // nameof keeps only the last identifier, so this key is "Http.HostName", not the full
        // member path.
        SetData(nameof(request.PreparedRequest.BaseUri.HostName), request.PreparedRequest.BaseUri.HostName, content);
        SetData("HostIP", request.PreparedRequest.BaseUri.IPAddress?.ToString() ?? NoInfo, content);
    }

    private static void AddResultData(IDictionary<string, object> content, HttpRequestState state)
    {
        SetData(nameof(state.StatusCode), state.StatusCode?.ToString() ?? NoInfo, content);
        // Only the runtime type name of the deserialized payload is recorded, never its content.
        SetData(nameof(state.SerializedData), state.SerializedData?.GetType().FullName ?? NoInfo, content);
        // Stored as a boxed bool, unlike the other entries, which are strings.
        SetData(nameof(state.IsSuccess), state.IsSuccess, content);
    }
    
    private static void AddRequestProperties(IDictionary<string, object> content, RequestProperties stateProperties)
    {
        SetData(nameof(stateProperties.TransferProtocol), stateProperties.TransferProtocol?.ToString() ?? NoInfo, content);
        SetData(nameof(stateProperties.HttpRequestDuration), stateProperties.HttpRequestDuration.ToString(), content);
        SetData(nameof(stateProperties.TotalProcessingDuration), stateProperties.TotalProcessingDuration.ToString(), content);
        
        SetData("Dns.ResolveTime", stateProperties.DnsResolveData?.ResolveTime.ToString() ?? NoInfo, content);
        SetData("Dns.IsSuccess", stateProperties.DnsResolveData?.IsSuccess.ToString() ?? NoInfo, content);
    }

    /// <summary>
    /// Indexer assignment, so writing a key twice overwrites it instead of throwing; for example
    /// "StatusCode" is stored as "Http.StatusCode".
    /// </summary>
    private static void SetData(string key, object value, IDictionary<string, object> content) => content[HttpPrefix + key] = value;
}
