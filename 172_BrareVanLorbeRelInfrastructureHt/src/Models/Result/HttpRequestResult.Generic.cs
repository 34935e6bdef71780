using System;
using System.Net;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

/// <summary>
/// Request result.
/// </summary>
public sealed record HttpRequestResult<T> : HttpRequestResult
{
    /// <summary>
    /// Deserialized response data.
    /// </summary>
    public T Data { get; }

    /// <summary>
    /// Raw request response data received from API.
    /// </summary>
    public string? RawData { get; }

    /// <summary>
    /// Data and RawData are set after the base constructor has already filled the status and error
    /// fields from the state.
    /// </summary>
    internal HttpRequestResult(HttpRequestState state, T data, string? rawData) : base(state)
    {
        Data = data;
        RawData = rawData;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpRequestResult{T}"/> record.
    /// </summary>
    /// <param name="isSuccess">Is response successful.</param>
    /// <param name="statusCode">Http request status code.</param>
    /// <param name="errorType">Request error type.</param>
    /// <param name="exception">Request exception.</param>
    /// <param name="properties">Request properties</param>
    /// <param name="data">Deserialized response data.</param>
    public HttpRequestResult(
        bool isSuccess,
        HttpStatusCode? statusCode,
        ErrorType errorType,
        Exception? exception,
        RequestProperties properties,
        T data)
        : base(isSuccess, statusCode, errorType, exception, properties)
    {
        // RawData is not set by this constructor and stays null.
        Data = data;
    }
}
