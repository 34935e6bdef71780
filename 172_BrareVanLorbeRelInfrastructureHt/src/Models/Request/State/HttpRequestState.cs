/*
 * Immutable snapshot of a request's outcome: error type, exception, raw HttpResponseMessage,
 * deserialized data, parsed error message, raw body text and shared RequestProperties. Every With
 * method returns a new instance that copies the fields it does not change, and HttpRequestCommand
 * replaces its State with that result. Success, status code, the unauthorized flag and content are
 * derived from the stored response and error type rather than stored.
 */
using System;
using System.Net;
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result.Contracts;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State
{
    internal sealed record HttpRequestState
    {
        /// <summary>
        /// A property rather than a field, so each access builds a new state with its own
        /// RequestProperties, and no two requests share one mutable properties object.
        /// </summary>
        public static HttpRequestState Empty => new(
            exception: null,
            errorType: ErrorType.Undefined,
            rawResponse: null,
            serializedData: null,
            error: null,
            requestProperties: new RequestProperties(),
            rawData: null);

        public Exception? Exception { get; }
        public ErrorType ErrorType { get; }
        public HttpStatusCode? StatusCode => RawResponse?.StatusCode;
        /// <summary>
        /// True only for 401 Unauthorized or 403 Forbidden; with no response there is no status
        /// code, so the result is false.
        /// </summary>
        public bool IsUnauthorized
        {
            get
            {
                var statusCode = StatusCode;
                if (!statusCode.HasValue)
                {
                    return false;
                }

                return statusCode.Value switch
                {
                    HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden => true,
                    _ => false
                };
            }
        }
        /// <summary>
        /// Needs both NoError and a 2xx status. For example, after a 404 response followed by
        /// WithSerialized, ErrorType is NoError but IsSuccessStatusCode is false, so IsSuccess
        /// stays false.
        /// </summary>
        public bool IsSuccess => ErrorType == ErrorType.NoError && RawResponse?.IsSuccessStatusCode == true;
        public HttpContent? Content => RawResponse?.Content;
        public HttpResponseMessage? RawResponse { get; }
        public ErrorMessage? Error { get; }
        public object? SerializedData { get; }
        public string? RawData { get; }
        /// <summary>
        /// Every derived state receives the same RequestProperties instance, so changes made
        /// through one snapshot show in all of them.
        /// </summary>
        public RequestProperties Properties { get; }

        private HttpRequestState(
            Exception? exception,
            ErrorType errorType,
            HttpResponseMessage? rawResponse,
            object? serializedData,
            RequestProperties requestProperties,
            ErrorMessage? error,
            string? rawData)
        {
            Exception = exception;
            ErrorType = errorType;
            RawResponse = rawResponse;
            SerializedData = serializedData;
            Properties = requestProperties;
            Error = error;
            RawData = rawData;
        }

        public HttpRequestState WithSerialized(object? serializedData)
        {
            // Null data counts as a failed deserialization; WithError keeps the current exception
            // and response.
            if (serializedData == null)
            {
                return WithError(ErrorType.SerializationError);
            }

            // Non-null data resets the error type to NoError and clears the exception, whatever
            // error the state held before.
            return new HttpRequestState(
                exception: null,
                errorType: ErrorType.NoError,
                rawResponse: RawResponse,
                serializedData: serializedData,
                requestProperties: Properties,
                error: Error,
                rawData: RawData);
        }

        /// <summary>
        /// Keeps the current error type and exception; only the raw body is attached.
        /// </summary>
        public HttpRequestState WithRawResponse(string response) =>
            new(
                exception: Exception,
                errorType: ErrorType,
                rawResponse: RawResponse,
                serializedData: SerializedData,
                requestProperties: Properties,
                error: Error,
                rawData: response);

        /// <summary>
        /// Keeps the current error type, e.g. HttpError from a failed status, but clears the
        /// exception.
        /// </summary>
        public HttpRequestState WithSerializedErrorResponse(ErrorMessage? errorMessage) =>
            new(exception: null,
                errorType: ErrorType,
                rawResponse: RawResponse,
                serializedData: SerializedData,
                error: errorMessage,
                requestProperties: Properties,
                rawData: RawData);

        public HttpRequestState WithResponse(HttpResponseMessage? responseMessage)
        {
            // Setting the same response again returns this, so the response being kept is not
            // disposed.
            if (responseMessage == RawResponse)
            {
                return this;
            }

            // The previous response is disposed before it is dropped, so each state owns the
            // response it holds.
            RawResponse?.Dispose();

            // A null response or a non-2xx status gives HttpError, e.g. 500 gives HttpError and
            // 204 gives NoError; the exception is cleared either way.
            return new HttpRequestState(
                exception: null,
                errorType: responseMessage?.IsSuccessStatusCode == true
                    ? ErrorType.NoError
                    : ErrorType.HttpError,
                rawResponse: responseMessage,
                serializedData: SerializedData,
                error: Error,
                requestProperties: Properties,
                rawData: RawData);
        }

        /// <summary>
        /// Keeps the existing exception but drops serialized data; both WithError overloads do
        /// this, so an error never leaves stale data behind.
        /// </summary>
        public HttpRequestState WithError(ErrorType errorType) =>
            new(
                exception: Exception,
                errorType: errorType,
                rawResponse: RawResponse,
                serializedData: null,
                requestProperties: Properties,
                error: Error,
                rawData: RawData);

        public HttpRequestState WithError(ErrorType errorType, Exception exception) =>
            new(
                exception: exception,
                errorType: errorType,
                rawResponse: RawResponse,
                serializedData: null,
                requestProperties: Properties,
                error: Error,
                rawData: RawData);
    }
}
