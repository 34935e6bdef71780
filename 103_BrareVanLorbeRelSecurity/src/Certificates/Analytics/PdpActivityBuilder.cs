/*
 * Turns the outcome of a pin request or a pin check into a ready PdpActivity, with a fixed numeric
 * code and message for each case. Every factory copies the request's domain and base URI and the
 * pins' version. Error cases use the Error level and the others use Information. Response outcomes
 * are split by PinRequestResult, and failures are split further by error type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Pdp;
using BrareVan.LorbeRel.Security.Contracts.Certificates;

namespace BrareVan.LorbeRel.Security.Certificates.Analytics;

internal static class PdpActivityBuilder
{
    /// <summary>
    /// Dispatches on the pin request result. An Empty result is reported with the Generic code in
    /// ErrorCode, which leaves Code at zero. An enum value not listed here throws.
    /// </summary>
    public static PdpActivity CreateResponseActivity(DomainPins pins, in ValidationRequest request)
    {
        return pins.Result switch
        {
            PinRequestResult.Success => CreateSuccess(pins, in request),
            PinRequestResult.Failure => CreateFailure(pins, in request),
            PinRequestResult.Empty => new PdpActivity
            {
                Domain = request.Domain,
                LogLevel = LogLevel.Error,
                Message = "No pins retrieved from the lib",
                ErrorCode = Codes.Generic,
                Version = pins.Version,
                Endpoint = request.BaseUri,
            },
            _ => throw new ArgumentOutOfRangeException(nameof(PinRequestResult), pins.Result.ToString()),
        };
    }

    public static PdpActivity CreateFallbackActivity(DomainPins pins, in ValidationRequest request)
    {
        return new PdpActivity
        {
            Domain = request.Domain,
            LogLevel = LogLevel.Information,
            Message = "Fallback to static pinning",
            Code = Codes.Fallback,
            Version = pins.Version,
            Endpoint = request.BaseUri,
        };
    }

    public static PdpActivity CreateValidatedActivity(DomainPins pins, in ValidationRequest request)
    {
        return new PdpActivity
        {
            Domain = request.Domain,
            LogLevel = LogLevel.Information,
            Message = "Pin validated",
            Code = Codes.Validated,
            Version = pins.Version,
            Endpoint = request.BaseUri,
        };
    }

    /// <summary>
    /// Records the chain's certificate subjects and all domain pins, so the payload shows which
    /// certificates were checked against which fingerprints.
    /// </summary>
    public static PdpActivity CreateNoMatchActivity(DomainPins pins, in ValidationRequest request)
    {
        return new PdpActivity
        {
            Domain = request.Domain,
            LogLevel = LogLevel.Error,
            CertificateSubjects = GetCertificateSubjects(request.Chain).ToArray(),
            Message = "Pin did not match the certificate",
            Code = Codes.NoMatch,
            Fingerprint = pins.Domains,
            Version = pins.Version,
            Endpoint = request.BaseUri,
        };
    }

    /// <summary>
    /// Lazily yields each chain element's subject distinguished name, in chain-element order. An
    /// empty chain gives an empty array to the caller.
    /// </summary>
    private static IEnumerable<string> GetCertificateSubjects(X509Chain chain)
    {
        if (chain.ChainElements.Count == 0)
        {
            yield break;
        }

        foreach (var chainElement in chain.ChainElements)
        {
            yield return chainElement.Certificate.SubjectName.Name;
        }
    }

    /// <summary>
    /// Picks between the cache and server codes by looking only at the source of the first domain
    /// pin. First throws if Domains is empty, so a Success result must carry at least one pin.
    /// </summary>
    private static PdpActivity CreateSuccess(DomainPins pins, in ValidationRequest request)
    {
        if (pins.Domains.First().Source.IsFromCache())
        {
            return new PdpActivity
            {
                Code = Codes.FromCache,
                LogLevel = LogLevel.Information,
                Message = "Pin returned from cache",
                Domain = request.Domain,
                Version = pins.Version,
                Endpoint = request.BaseUri,
            };
        }

        return new PdpActivity
        {
            Code = Codes.FromServer,
            LogLevel = LogLevel.Information,
            Message = "Pin returned from server",
            Domain = request.Domain,
            Version = pins.Version,
            Endpoint = request.BaseUri,
        };
    }

    private static PdpActivity CreateFailure(DomainPins pins, in ValidationRequest request)
    {
        // A missing error still produces an activity. The message falls back to a default text and
        // ErrorCode falls back to zero. Code becomes Unknown because a null Type falls to the
        // discard case of the switch.
        var error = pins.Error;
        var message = error?.Message ?? "Unexpected error message";
        var errorCode = error?.Code ?? 0;

        return new PdpActivity
        {
            Domain = request.Domain,
            Message = message,
            Code = error?.Type switch
            {
                DomainPinError.Generic => Codes.Generic,
                DomainPinError.Http => Codes.Http,
                DomainPinError.Network => Codes.Network,
                DomainPinError.Security => Codes.Security,
                _ => Codes.Unknown,
            },
            LogLevel = LogLevel.Error,
            ErrorCode = errorCode,
            Version = pins.Version,
            Endpoint = request.BaseUri,
        };
    }

    /// <summary>
    /// Codes in the 200 range mark failure outcomes and codes in the 300 range mark the other
    /// outcomes. Each value ends up in the payload as code or error_code.
    /// </summary>
    private static class Codes
    {
        public const int Generic = 200;
        public const int Http = 201;
        public const int Network = 202;
        public const int Security = 203;
        public const int Unknown = 204;
        public const int NoMatch = 205;

        public const int FromCache = 300;
        public const int FromServer = 301;
        public const int Fallback = 303;
        public const int Validated = 304;
    }
}
