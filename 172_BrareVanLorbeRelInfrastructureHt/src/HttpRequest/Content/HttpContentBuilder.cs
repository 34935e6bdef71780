/*
 * Turns a request body into HttpContent by asking the injected strategies in turn. The first
 * strategy whose CanBuild accepts the body builds it, so the enumeration order decides between
 * strategies that both match.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body.BuildStrategies;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result.Contracts;

namespace BrareVan.LorbeRel.Infrastructure.Http.HttpRequest.Content
{
    internal class HttpContentBuilder : IHttpContentBuilder
    {
        private readonly IEnumerable<IHttpContentBuildStrategy> _httpContentBuilderStrategies;

        public HttpContentBuilder(IEnumerable<IHttpContentBuildStrategy> httpContentBuilderStrategies)
        {
            _httpContentBuilderStrategies = httpContentBuilderStrategies;
        }

        public HttpContent? Build(IHttpRequestBody? body)
        {
            // A null body means a request without content, so no strategy is consulted.
            if (body == null)
            {
                return null;
            }

            foreach (var builderStrategy in _httpContentBuilderStrategies)
            {
                if (builderStrategy.CanBuild(body))
                {
                    return builderStrategy.Build(body);
                }
            }

            // If no strategy matches, the error names the body's runtime type, e.g. "Could not
            // build HTTP content for FormUrlEncodedContentBody" when no form strategy is
            // registered.
            throw new InvalidOperationException("Could not build HTTP content for " + body.GetType().Name);
        }
    }
}
