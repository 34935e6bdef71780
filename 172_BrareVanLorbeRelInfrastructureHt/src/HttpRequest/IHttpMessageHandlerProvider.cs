/*
 * Contract for supplying the message handler an HttpClient is built on.
 */
using System.Net.Http;

namespace BrareVan.LorbeRel.Infrastructure.Http.HttpRequest
{
    public interface IHttpMessageHandlerProvider
    {
        HttpMessageHandler GetHandler();
    }
}
