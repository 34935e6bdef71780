/*
 * Builds form-encoded HTTP content from a FormUrlEncodedContentBody and sends its key/value pairs
 * as application/x-www-form-urlencoded.
 */
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result.Contracts;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body.BuildStrategies
{
    internal class FormUrlEncodedContentBuildStrategy : IHttpContentBuildStrategy
    {
        public bool CanBuild(IHttpRequestBody requestBody) => requestBody is FormUrlEncodedContentBody;

        public HttpContent Build(object content)
        {
            // The cast assumes CanBuild accepted the body; any other object throws
            // InvalidCastException.
            var formBody = (FormUrlEncodedContentBody)content;
            return new FormUrlEncodedContent(formBody.Values);
        }
    }
}
