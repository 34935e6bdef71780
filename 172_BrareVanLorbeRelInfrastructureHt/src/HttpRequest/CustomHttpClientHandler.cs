/*
 * HttpClientHandler that decompresses gzip and deflate responses, limits TLS to versions 1.2 and
 * 1.3, and hands each server certificate check to an injected validator.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using BrareVan.LorbeRel.Infrastructure.Http.Certificates;

namespace BrareVan.LorbeRel.Infrastructure.Http.HttpRequest
{
    internal class CustomHttpClientHandler : HttpClientHandler
    {
        private readonly IHttpCertificateValidator _certificateValidator;

        public CustomHttpClientHandler(IHttpCertificateValidator certificateValidator)
        {
            _certificateValidator = certificateValidator ?? throw new ArgumentNullException(nameof(certificateValidator));
            // The validator's answer decides the handshake: true accepts the server certificate,
            // and false fails the request.
            ServerCertificateCustomValidationCallback = ValidateCertificates!;
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            SslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13;
        }

        private bool ValidateCertificates(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors errors)
        {
            // The sender is cast to HttpRequestMessage so the validator can see which request the
            // certificate belongs to; certificate and chain are passed on as received.
            var certificateData = new HttpCertificateValidationData(certificate!, chain!, errors, (HttpRequestMessage)sender);
            return _certificateValidator.IsValid(certificateData);
        }
    }
}
