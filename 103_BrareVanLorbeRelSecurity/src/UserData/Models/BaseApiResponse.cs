/*
 * Common outcome fields for the API response wrappers: a success flag, an error category and an
 * optional HTTP status.
 */
using System.Net;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Security.UserData.Models;

public class BaseApiResponse
{
    public ErrorType ErrorType { get; set; }
    public HttpStatusCode? StatusCode { get; set; }
    public bool IsSuccess { get; set; }
}
