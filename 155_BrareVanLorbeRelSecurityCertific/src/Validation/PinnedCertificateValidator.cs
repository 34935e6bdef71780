/*
 * Validates a TLS connection's certificates against public key pins fetched for the request's
 * domain, and otherwise defers to another validator. A request passes directly only when the
 * platform reported no SSL policy errors, the pin lookup succeeded, and some chain certificate's
 * pin matches a returned fingerprint. In every other case the inner validator decides, with a flag
 * telling it whether it may fall back to embedded certificate authorities; that flag comes from a
 * configuration switch or from the shape of the pin response. Analytics record the pin response,
 * any fallback, and match or no-match outcomes.
 */
using System;
using System.Linq;
using System.Net.Security;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Pdp;
using BrareVan.LorbeRel.Infrastructure.Pdp.Extensions;
using BrareVan.LorbeRel.Security.Certificates.Contracts;
using BrareVan.LorbeRel.Security.Certificates.Core.Analytics;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Validation
{
    public class PinnedCertificateValidator : ICertificateValidator
    {
        private readonly IPublicKeyPinProvider _publicKeyPinProvider;
        private readonly ICertificateValidator _certificateValidator;
        private readonly ILogger<PinnedCertificateValidator> _logger;
        private readonly IOptionsMonitor<CertificateValidationFeatureConfig> _validationOptions;

        private readonly ICertificateAnalytics _analytics;

        public PinnedCertificateValidator(
            IPublicKeyPinProvider publicKeyPinProvider,
            ICertificateValidator certificateValidator,
            ILogger<PinnedCertificateValidator> logger,
            IOptionsMonitor<CertificateValidationFeatureConfig> validationOptions,
            ICertificateAnalytics analytics)
        {
            _publicKeyPinProvider = publicKeyPinProvider;
            _certificateValidator = certificateValidator;
            _logger = logger;
            _validationOptions = validationOptions;
            _analytics = analytics;
        }

        public bool AreSslCertificatesValid(in ValidationRequest request)
        {
            var pinRequest = DomainPinRequest.ForOne(request.BaseUri, request.Domain);
            var pinResponse = _publicKeyPinProvider.GetDomainPins(pinRequest);
            _analytics.LogPinResponse(pinResponse, request);

            // The conditions short-circuit, so pin matching, and with it the match or no-match
            // analytics, runs only when there are no policy errors and the lookup succeeded.
            if (request.SslPolicyErrors == SslPolicyErrors.None
                && pinResponse.Result == PinRequestResult.Success
                && ValidatePublicKeyPins(request, pinResponse))
            {
                return true;
            }

            var canUseFallbackValidation = CanUseFallbackValidation(request, pinResponse);
            _logger.LogWarning(
                "Could not get public key pin for {Domain}, reason: {Message}",
                request.Domain,
                pinResponse.Error?.Message);

            _analytics.LogFallback(pinResponse, request);

            // The request is copied with a with expression so that only the fallback flag changes;
            // for example, a response with no error that lists domains whose pins match nothing,
            // with the switch off, arrives here with the flag false.
            return _certificateValidator.AreSslCertificatesValid(request with { FallbackToEmbeddedCertificateAuthorities =  canUseFallbackValidation});
        }

        /// <summary>
        /// Checks in order: the configured switch wins; otherwise any pin error whose type is not
        /// Undefined allows fallback, as does an error-free response listing zero domains. An
        /// Undefined error, or an error-free response that lists domains, denies it.
        /// </summary>
        private bool CanUseFallbackValidation(in ValidationRequest request, DomainPins pins)
        {
            if (_validationOptions.CurrentValue.FallbackToOldCertificateValidation)
            {
                _logger.LogDebug("Fallback fully enabled, will use it");
                return true;
            }
            else if (pins.Error is not null && pins.Error.Type != DomainPinError.Undefined)
            {
                _logger.LogDebug("PDP returned {Error}, will fallback to root CA validation", pins.Error.Type);
                return true;
            }
            else if (pins.Error is null && pins.Domains.Count < 1)
            {
                _logger.LogDebug("PDP returned no pins for {Domain}, will fallback to root CA validation", request.Domain);
                return true;
            }

            _logger.LogDebug("Fallback to root CA validation is not allowed");
            return false;
        }

        /// <summary>
        /// Walks the chain from its first element and stops at the first certificate whose computed
        /// pin equals, element by element, any fingerprint of any returned domain; an empty chain
        /// or an empty pin set yields false.
        /// </summary>
        private bool ValidatePublicKeyPins(in ValidationRequest request, DomainPins pins)
        {
            foreach (var element in request.Chain.ChainElements)
            {
                var certificateFingerprint = element.Certificate.GetPublicKeyPin();
                if (pins.Domains.SelectMany(p => p.Fingerprints)
                    .Any(fingerprint => certificateFingerprint.SequenceEqual(fingerprint)))
                {
                    _analytics.LogValidated(pins, request);
                    _logger.LogDebug("Matched certificate {Thumbprint} with it's pin for {Domain}", element.Certificate.Thumbprint, request.Domain);
                    return true;
                }
            }

            _logger.LogWarning("Could not match any certificates in the chain with any pin for {Domain}", request.Domain);
            _analytics.LogNoMatch(pins, request);
            return false;
        }

        bool ICertificateValidator.AreSslCertificatesValid(in ValidationRequest request) =>
            AreSslCertificatesValid(request);
    }
}
