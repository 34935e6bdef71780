/*
 * Puts public key pinning in front of another certificate validator. If the PDP flow is disabled
 * in the current options, requests go straight to the inner validator. Otherwise pins for the base
 * URI and domain are fetched and logged to analytics. A request is accepted outright only when it
 * has no SSL policy errors, the pin fetch succeeded and some chain element's key pin matches a
 * returned fingerprint. Every other case falls back to the inner validator, with a flag saying
 * whether embedded certificate authorities may be used.
 */
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Pdp;
using BrareVan.LorbeRel.Infrastructure.Pdp.Extensions;
using BrareVan.LorbeRel.Security.Certificates.Analytics;
using BrareVan.LorbeRel.Security.Contracts.Certificates;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Security.Certificates;

internal class PinnedCertificateValidator(
    IPublicKeyPinProvider publicKeyPinProvider,
    ICertificateValidator certificateValidator,
    ILogger<PinnedCertificateValidator> logger,
    IOptionsMonitor<CertificateValidationFeatureConfig> validationOptions,
    ICertificateAnalytics analytics)
    : ICertificateValidator
{
    public bool AreSslCertificatesValid(in ValidationRequest request)
    {
        // CurrentValue is read on every call, so changing the option affects the next request
        // without rebuilding this object.
        if (!validationOptions.CurrentValue.PdpFlowEnabled)
        {
            return certificateValidator.AreSslCertificatesValid(in request);
        }

        var requestData = DomainPinRequest.ForOne(request.BaseUri, request.Domain);

        var domainPinResponse = publicKeyPinProvider.GetDomainPins(requestData);

        analytics.LogPinResponse(domainPinResponse, in request);

        if (request.SslPolicyErrors == System.Net.Security.SslPolicyErrors.None &&
            domainPinResponse.Result == PinRequestResult.Success && ValidatePublicKeyPins(in request, domainPinResponse))

        {
            return true;
        }

        bool fallback = CanUseFallbackValidation(domainPinResponse);
        logger.LogWarning("Could not get public key pin for {Domain}, reason: {Message}", request.Domain,
            domainPinResponse.Error?.Message);
        analytics.LogFallback(domainPinResponse, in request);

        // The with expression copies the request and changes only the fallback flag.
        return certificateValidator.AreSslCertificatesValid(request with
        {
            FallbackToEmbeddedCertificateAuthorities = fallback
        });
    }

    private bool CanUseFallbackValidation(DomainPins pins)
    {
        if (validationOptions.CurrentValue.FallbackToOldCertificateValidation)
        {
            logger.LogDebug("Fallback fully enabled, will use it");
            return true;
        }

        // Only server error, forbidden and not found permit root CA fallback. A null Error yields
        // false, for example when pins were fetched but nothing matched or policy errors were
        // present.
        if (pins.Error?.Type is DomainPinError.ServerError or DomainPinError.Forbidden or DomainPinError.NotFound)
        {
            logger.LogDebug("PDP returned {Error}, will fallback to root CA validation", pins.Error.Type);
            return true;
        }

        logger.LogDebug("Fallback to root CA validation not allowed");
        return false;
    }

    private bool ValidatePublicKeyPins(in ValidationRequest request, DomainPins pins)
    {
        foreach (var element in request.Chain.ChainElements)
        {
            var certificateFingerprint = element.Certificate.GetPublicKeyPin();
            // Fingerprints from all returned domains are flattened. An element matches if its pin
            // bytes equal any one of them, and the first matching element ends the loop with
            // success.
            if (pins.Domains.SelectMany(p => p.Fingerprints).All(
                    fingerprint => !certificateFingerprint.SequenceEqual(fingerprint)))
            {
                continue;
            }

            analytics.LogValidated(pins, in request);
            logger.LogDebug("Matched certificate {Thumbprint} with it's pin for {Domain}",
                element.Certificate.Thumbprint, request.Domain);

            return true;
        }

        logger.LogWarning("Could not match any certificates in the chain with any pin for {Domain}", request.Domain);
        analytics.LogNoMatch(pins, in request);

        return false;
    }
}
