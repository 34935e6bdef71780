/*
 * Builds HTTP content from a JsonHttpRequestBody by letting the injected IJsonSerializer turn its
 * wrapped value directly into HttpContent.
 */
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result.Contracts;
using BrareVan.LorbeRel.Infrastructure.Serialization;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body.BuildStrategies
{
    internal class JsonHttpContentBuildStrategy : IHttpContentBuildStrategy
    {
        private readonly IJsonSerializer _jsonSerializer;

        public JsonHttpContentBuildStrategy(IJsonSerializer jsonSerializer)
        {
            _jsonSerializer = jsonSerializer;
        }

        public bool CanBuild(IHttpRequestBody requestBody) => requestBody is JsonHttpRequestBody;

        /// <summary>
        /// Relies on CanBuild having accepted the body; for any other object the as-cast yields
        /// null, and reading Value throws NullReferenceException.
        /// </summary>
        public HttpContent Build(object content) => _jsonSerializer.Serialize((content as JsonHttpRequestBody)!.Value);
    }
}
