/*
 * Converts a request body abstraction into an HttpContent instance.
 */
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body;

namespace BrareVan.LorbeRel.Infrastructure.Http.HttpRequest.Content;

internal interface IHttpContentBuilder
{
    public HttpContent Build(IHttpRequestBody body);
}
