using System;
using System.Net;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

/// <summary>
/// Request result.
/// </summary>
public record HttpRequestResult
{
    /// <summary>
    /// Is response successful.
    /// </summary>
    public bool IsSuccess { get; }

    /// <summary>
    /// Http request status code.
    /// </summary>
    public HttpStatusCode? StatusCode { get; }

    /// <summary>
    /// Request error type.
    /// </summary>
    public ErrorType ErrorType { get; }

    /// <summary>
    /// Request exception.
    /// </summary>
    public Exception? Exception { get; }

    /// <summary>
    /// Api error.
    /// </summary>
    public Error? ErrorResponse { get; }

    /// <summary>
    /// Request properties.
    /// </summary>
    public RequestProperties Properties { get; }

    /// <summary>
    /// The response headers (for example Retry-After); null when no response arrived.
    /// </summary>
    public System.Net.Http.Headers.HttpResponseHeaders? Headers { get; }

    /// <summary>
    /// Whether an unsuccessful request failed because of an invalid or expired token or invalid credentials.
    /// </summary>
    public bool IsUnauthorized
        => !IsSuccess && ErrorType is ErrorType.InvalidOrExpiredToken or ErrorType.InvalidToken or ErrorType.InvalidCredentials;

    /// <summary>
    /// Copies the pipeline state into an immutable result; ErrorResponse stays null when the state
    /// carries no backend error.
    /// </summary>
    internal HttpRequestResult(HttpRequestState state)
    {
        StatusCode = state.StatusCode;
        ErrorType = state.ErrorType;
        Exception = state.Exception;
        IsSuccess = state.IsSuccess;
        if (state.Error != null)
        {
            ErrorResponse = new Error(state.Error.Code, state.Error.Message);
        }

        // Properties is the same object the state holds, so the two assignments below also change
        // the state's properties.
        Properties = state.Properties;
        // Both stay null when no raw response exists, for example when the request failed before a
        // response arrived.
        Properties.UsedUrl = state.RawResponse?.RequestMessage?.RequestUri;
        Properties.TransferProtocol = state.RawResponse?.Version;
        Headers = state.RawResponse?.Headers;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpRequestResult"/> record.
    /// </summary>
    /// <param name="isSuccess">Is response successful.</param>
    /// <param name="statusCode">Http request status code.</param>
    /// <param name="errorType">Request error type.</param>
    /// <param name="exception">Request exception.</param>
    /// <param name="properties">Request properties</param>
    public HttpRequestResult(
        bool isSuccess,
        HttpStatusCode? statusCode,
        ErrorType errorType,
        Exception? exception,
        RequestProperties properties)
    {
        // This constructor never sets ErrorResponse, so results built through it always report no
        // backend error.
        IsSuccess = isSuccess;
        StatusCode = statusCode;
        ErrorType = errorType;
        Exception = exception;
        Properties = properties;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpRequestResult"/> record.
    /// </summary>
    public HttpRequestResult()
    {
    }
}
