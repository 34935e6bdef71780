/*
 * Strategy that first reports whether it can handle a given request body, then builds HttpContent
 * from raw content.
 */
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body.BuildStrategies;

internal interface IHttpContentBuildStrategy
{
    bool CanBuild(IHttpRequestBody requestBody);
    HttpContent Build(object content);
}
