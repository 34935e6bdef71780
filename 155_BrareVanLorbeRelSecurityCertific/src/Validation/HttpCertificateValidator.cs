/*
 * Adapts HTTP certificate callback data to the shared certificate validator by copying it into a
 * ValidationRequest. It also offers a flush of the public key pin cache that runs at most once
 * every five minutes.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Certificates;
using BrareVan.LorbeRel.Security.Certificates.Contracts;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;
using BrareVan.LorbeRel.Infrastructure.Pdp;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Validation;

public class HttpCertificateValidator : IHttpCertificateValidator
{
    private readonly ICertificateValidator _certificateValidator;
    private readonly ILogger<HttpCertificateValidator> _logger;
    private readonly IPublicKeyPinProvider _publicKeyPinProvider;
    private DateTime _lastFlushed;
    private readonly TimeSpan _flushInterval;

    public HttpCertificateValidator(
        ICertificateValidator certificateValidator,
        IPublicKeyPinProvider publicKeyPinProvider,
        ILogger<HttpCertificateValidator> logger)
    {
        _certificateValidator = certificateValidator;
        _logger = logger;
        _publicKeyPinProvider = publicKeyPinProvider;
        _lastFlushed = DateTime.MinValue;
        _flushInterval = TimeSpan.FromMinutes(5);
    }

    public void ClearCertificateCache()
    {
        // The MinValue start makes the first call always flush; later calls within five minutes of
        // the last flush return without doing anything.
        if (DateTime.UtcNow - _lastFlushed < _flushInterval)
        {
            return;
        }

        _publicKeyPinProvider.FlushCache();
        _logger.LogInformation("Cleared PDP cache.");
        _lastFlushed = DateTime.UtcNow;
    }

    public bool IsValid(HttpCertificateValidationData data)
    {
        // The data's HostName becomes the request's Domain, and the data's Domain becomes BaseUri.
        ValidationRequest request = new()
        {
            Domain = data.HostName,
            BaseUri = data.Domain,
            SslPolicyErrors = data.SslPolicyErrors,
            Chain = data.Chain
        };

        return _certificateValidator.AreSslCertificatesValid(in request);
    }
}
