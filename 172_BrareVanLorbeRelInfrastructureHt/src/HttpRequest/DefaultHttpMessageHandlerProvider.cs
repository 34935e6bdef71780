/*
 * Supplies HTTP message handlers built around the injected certificate validator, which is passed
 * unchanged into each handler it creates.
 */
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Certificates;

namespace BrareVan.LorbeRel.Infrastructure.Http.HttpRequest
{
    internal class DefaultHttpMessageHandlerProvider : IHttpMessageHandlerProvider
    {
        private readonly IHttpCertificateValidator certificateValidator;

        public DefaultHttpMessageHandlerProvider(IHttpCertificateValidator certificateValidator)
        {
            this.certificateValidator = certificateValidator;
        }

        public HttpMessageHandler GetHandler()
        {
            // Each call builds a new handler instance rather than reusing one.
            return new CustomHttpClientHandler(this.certificateValidator);
        }
    }
}
