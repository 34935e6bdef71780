/*
 * Carries one request's outcome: success flag, payload text, error kind and detail, and request
 * properties, all fixed once created.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Client;

public class HttpRequestResult
{
    public bool IsSuccess { get; init; }

    public ErrorType ErrorType { get; init; }

    public Error ErrorResponse { get; init; }

    public RequestProperties Properties { get; init; }

    public string Data { get; init; }
}
