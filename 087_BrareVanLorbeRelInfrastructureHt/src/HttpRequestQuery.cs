/*
 * Describes one outgoing request as a resource address, a subdomain and an HTTP method.
 */
using System.Net.Http;

namespace BrareVan.LorbeRel.Infrastructure.Http.Client
{
    public class HttpRequestQuery
    {
        public string ResourceUri { get; init; }
        
        public HttpMethod Method { get; init; }

        public string Subdomain { get; init; }

        /// <summary>
        /// Shortcut for GET requests; other methods need an object initializer.
        /// </summary>
        public static HttpRequestQuery CreateGet(string resource, string subdomain)
        {
            return new HttpRequestQuery { ResourceUri = resource, Subdomain = subdomain, Method = HttpMethod.Get };
        }
    }
}
