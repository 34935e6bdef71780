/*
 * Turns pin lookup outcomes and validation steps into PdpActivity records for analytics. Each
 * factory fills Domain and Endpoint from the ValidationRequest, sets Source to App and Version to
 * DomainPins.Version. CreateResponseActivity picks a case from pins.Result, sending errors through
 * CreateFailure and successes through CreateSuccess. The two mismatch factories also attach the
 * chain's subject names and the domain pins, which ToPayload later emits as certificate_cn and hex
 * fingerprints. Codes in the 200s go with Error level and those in the 300s with Information.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Pdp;
using BrareVan.LorbeRel.Security.Certificates.Contracts;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Analytics;

internal static class PdpActivityBuilder
{
    /// <summary>
    /// Any PinRequestResult other than Success, Error or NoPinsFound throws
    /// ArgumentOutOfRangeException carrying the result's text, so a new enum member needs a case
    /// here before it can be reported.
    /// </summary>
    public static PdpActivity CreateResponseActivity(DomainPins pins, in ValidationRequest request)
    {
        return pins.Result switch
        {
            PinRequestResult.Success => CreateSuccess(pins, request),
            PinRequestResult.Error => CreateFailure(pins, request),
            PinRequestResult.NoPinsFound => new PdpActivity
            {
                Domain = request.Domain,
                Source = PdpActivitySource.App,
                LogLevel = LogLevel.Error,
                Message = "No pins retrieved from the lib",
                Code = Codes.NoPinsReturned,
                Version = DomainPins.Version,
                Endpoint = request.BaseUri,
            },
            _ => throw new ArgumentOutOfRangeException(nameof(PinRequestResult), $"{pins.Result}"),
        };
    }

    /// <summary>
    /// Informational event with a fixed message and code 303; no fingerprints or subjects are
    /// attached.
    /// </summary>
    public static PdpActivity CreateFallbackActivity(DomainPins pins, in ValidationRequest request)
    {
        return new PdpActivity
        {
            Domain = request.Domain,
            Source = PdpActivitySource.App,
            LogLevel = LogLevel.Information,
            Message = "Fallback to static pinning",
            Code = Codes.Fallback,
            Version = DomainPins.Version,
            Endpoint = request.BaseUri,
        };
    }

    public static PdpActivity CreateValidatedActivity(DomainPins pins, in ValidationRequest request)
    {
        return new PdpActivity
        {
            Domain = request.Domain,
            Source = PdpActivitySource.App,
            LogLevel = LogLevel.Information,
            Message = "Pin validated",
            Code = Codes.Validated,
            Version = DomainPins.Version,
            Endpoint = request.BaseUri,
        };
    }

    /// <summary>
    /// Error event carrying every chain element's subject and all of pins.Domains, so the payload
    /// holds both the presented chain and the expected pins.
    /// </summary>
    public static PdpActivity CreateNoMatchActivity(DomainPins pins, in ValidationRequest request)
    {
        return new PdpActivity
        {
            Domain = request.Domain,
            Source = PdpActivitySource.App,
            LogLevel = LogLevel.Error,
            CertificateSubjects = GetCertificateSubjects(request.Chain).ToArray(),
            Message = "Pin did not match the certificate",
            Code = Codes.NoPinMatch,
            Fingerprint = pins.Domains,
            Version = DomainPins.Version,
            Endpoint = request.BaseUri,
        };
    }

    /// <summary>
    /// Built the same way as CreateNoMatchActivity, differing only in the message and in code 206
    /// instead of 205.
    /// </summary>
    public static PdpActivity CreateLocalNoMatchActivity(DomainPins pins, in ValidationRequest request)
    {
        return new PdpActivity
        {
            Domain = request.Domain,
            Source = PdpActivitySource.App,
            LogLevel = LogLevel.Error,
            CertificateSubjects = GetCertificateSubjects(request.Chain).ToArray(),
            Message = "Local cert didn't match domain certificate",
            Code = Codes.NoLocalMatch,
            Fingerprint = pins.Domains,
            Version = DomainPins.Version,
            Endpoint = request.BaseUri,
        };
    }

    /// <summary>
    /// Lazily yields each element's subject distinguished name in chain order; an empty chain
    /// yields nothing, which gives an empty array and so no certificate_cn key in the payload.
    /// </summary>
    private static IEnumerable<string> GetCertificateSubjects(X509Chain chain)
    {
        if (chain.ChainElements.Count > 0)
        {
            foreach (var element in chain.ChainElements)
            {
                yield return element.Certificate.SubjectName.Name;
            }
        }
    }

    private static PdpActivity CreateSuccess(DomainPins pins, in ValidationRequest request)
    {
        // Cache versus server is decided only from the Source of the first entry in pins.Domains,
        // via IsFromCache; later entries are not checked.
        return pins.Domains.First().Source.IsFromCache()
            ? new PdpActivity
            {
                Code = Codes.FromCache,
                Source = PdpActivitySource.App,
                LogLevel = LogLevel.Information,
                Message = "Pin returned from cache",
                Domain = request.Domain,
                Version = DomainPins.Version,
                Endpoint = request.BaseUri,
            }
            : new PdpActivity
            {
                Code = Codes.FromServer,
                Source = PdpActivitySource.App,
                LogLevel = LogLevel.Information,
                Message = "Pin returned from server",
                Domain = request.Domain,
                Version = DomainPins.Version,
                Endpoint = request.BaseUri,
            };
    }

    private static PdpActivity CreateFailure(DomainPins pins, in ValidationRequest request)
    {
        // A null error leads to the fallback message, ErrorCode 0 and code Unknown (204); because
        // ToPayload skips a zero ErrorCode, such a payload has no error_code key.
        var error = pins.Error;
        var message = error?.Message ?? "Unexpected error message";
        var errorCode = error?.Code ?? 0;
        int code;
        if (error != null)
        {
            // Example: an error of type Http with Code 503 becomes Code 201 with ErrorCode 503; a
            // type not listed falls to 204.
            code = error.Type switch
            {
                DomainPinError.Network => Codes.Network,
                DomainPinError.Security => Codes.Security,
                DomainPinError.Http => Codes.Http,
                DomainPinError.UnknownHost => Codes.UnknownHost,
                DomainPinError.BadResponse => Codes.BadResponse,
                _ => Codes.Unknown,
            };
        }
        else
        {
            code = Codes.Unknown;
        }
        return new PdpActivity
        {
            Domain = request.Domain,
            Message = message,
            Code = code,
            Source = PdpActivitySource.App,
            LogLevel = LogLevel.Error,
            ErrorCode = errorCode,
            Version = DomainPins.Version,
            Endpoint = request.BaseUri,
        };
    }

    /// <summary>
    /// Numeric codes written to the payload's code field and used, together with Message and
    /// ErrorCode, as the throttling key; FromCache, FromServer, Fallback and Validated are the ones
    /// used at Information level.
    /// </summary>
    private static class Codes
    {
        public const int NoPinsReturned = 200;
        public const int Http = 201;
        public const int Network = 202;
        public const int Security = 203;
        public const int Unknown = 204;
        public const int NoPinMatch = 205;
        public const int NoLocalMatch = 206;
        public const int UnknownHost = 207;
        public const int BadResponse = 208;

        public const int FromCache = 300;
        public const int FromServer = 301;
        public const int Fallback = 303;
        public const int Validated = 304;
    }
}
