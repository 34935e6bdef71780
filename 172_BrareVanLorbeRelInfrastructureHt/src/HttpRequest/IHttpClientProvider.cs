/*
 * Contract for obtaining the HttpClient that request code sends through.
 */
using System.Net.Http;

namespace BrareVan.LorbeRel.Infrastructure.Http.HttpRequest
{
    internal interface IHttpClientProvider
    {
        HttpClient GetClient();
    }
}
