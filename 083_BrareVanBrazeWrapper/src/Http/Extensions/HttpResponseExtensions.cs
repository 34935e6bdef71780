/*
 * Post-processing chained onto a Task<HttpResponse>. ThrowIfError awaits the task, parses the body
 * as ErrorResponse and throws BrazeProcessingException when its Error text is non-empty.
 * ProcessPayload awaits the task and deserializes the body into a typed HttpResponse<T>. Both
 * check cancellation before and after the await.
 */
using System.Net;
using System.Text.Json;
using BrareVan.BrazeWrapper.Http.Exceptions;
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Responses;

namespace BrareVan.BrazeWrapper.Http.Extensions;

internal static class HttpResponseExtensions
{
    public static async Task<HttpResponse> ThrowIfError(this Task<HttpResponse> httpResponseTask, CancellationToken ct)
    {
        // The check before the await makes an already-cancelled token fail at once. The check
        // after it catches cancellation that happened while the request ran.
        ct.ThrowIfCancellationRequested();
        var httpResponse = await httpResponseTask.ConfigureAwait(false);
        ct.ThrowIfCancellationRequested();
        // The body is parsed as ErrorResponse whatever the status code. An empty body or invalid
        // JSON makes JsonSerializer throw JsonException rather than BrazeProcessingException.
        var errorResponse = JsonSerializer.Deserialize<ErrorResponse>(
            await httpResponse.Response.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false));

        // A JSON null body or an empty Error counts as success, and the response is returned
        // unchanged.
        if (errorResponse is not null && !string.IsNullOrEmpty(errorResponse.Error))
        {
            throw new BrazeProcessingException(errorResponse.Error);
        }

        return httpResponse;
    }

    public static async Task<HttpResponse<T>> ProcessPayload<T>(this Task<HttpResponse> httpResponseTask,
        CancellationToken ct) where T : BaseHttpResponsePayload
    {
        ct.ThrowIfCancellationRequested();
        var httpResponse = await httpResponseTask.ConfigureAwait(false);
        ct.ThrowIfCancellationRequested();
        // The status code is captured but not checked, so a non-success response is still parsed
        // as T.
        var statusCode = httpResponse.Response.StatusCode;
        var responseBytes = await httpResponse.Response.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);

        return GetHttpPayload<T>(httpResponse, statusCode, responseBytes);
    }

    private static HttpResponse<T> GetHttpPayload<T>(HttpResponse httpResponse, HttpStatusCode statusCode,
        byte[] responseBytes) where T : BaseHttpResponsePayload
    {
        var response = new HttpResponse<T>
        {
            Request = httpResponse.Request, Response = httpResponse.Response, StatusCode = statusCode,
            Payload = JsonSerializer.Deserialize<T>(responseBytes) ??
                      throw new BrazeProcessingException(
                          "Unable to parse response payload JSON because the response was null.")
        };

        return response;
    }
}
