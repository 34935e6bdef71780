/*
 * Init-only record holding an HTTP request's outcome: success flag, error type, optional error
 * body, optional request properties and optional string data.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Security.Http;

internal record HttpRequestResult
{
    public bool IsSuccess { get; init; }
    public ErrorType ErrorType { get; init; }
    public Error? ErrorResponse { get; init; }
    public RequestProperties? Properties { get; init; }
    public string? Data { get; init; }
}
