/*
 * Holds one pinning analytics event as an immutable record and turns it into a flat key-value
 * payload. The required fields always go into the payload. Fingerprints, certificate subjects,
 * error code and occurrence count are added only when they are non-empty or non-zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Pdp;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Security.Certificates.Analytics;

internal sealed record PdpActivity
{
    public int Code { get; init; }
    public required string Domain { get; init; }
    public required string Endpoint { get; init; }
    public required LogLevel LogLevel { get; init; }
    public required string Message { get; init; }
    public required string Version { get; init; }
    public int ErrorCode { get; init; }
    // Note: not a part of EqualityComparer and HashCode methods
    public int Occurrences { get; init; }
    public IReadOnlyCollection<DomainPin> Fingerprint { get; init; } = Array.Empty<DomainPin>();
    public string[] CertificateSubjects { get; init; } = Array.Empty<string>();


    /// <summary>
    /// Builds a new dictionary on each call. The fixed name and namespace entries tag every
    /// payload, and the log level is written in lowercase.
    /// </summary>
    public Dictionary<string, object> ToPayload()
    {
        var payload = new Dictionary<string, object>
        {
            { "name", "pdp" },
            { "namespace", "lorberel-pdp" },
            { "domains", Domain },
            { "endpoint", Endpoint },
            { "code", Code },
            { "log_level", LogLevel.SafeToLowercaseString() },
            { "message", Message },
            { "version", Version },
        };

        // Optional keys are left out rather than written as empty or zero, so a zero ErrorCode or
        // Occurrences never shows up in the payload.
        if (Fingerprint.Count > 0)
        {
            payload["fingerprint"] = GetFingerprints(Fingerprint).ToArray();
        }

        if (CertificateSubjects.Length != 0)
        {
            payload["certificate_cn"] = CertificateSubjects;
        }

        if (ErrorCode != 0)
        {
            payload["error_code"] = ErrorCode;
        }

        if (Occurrences != 0)
        {
            payload["occurence"] = Occurrences;
        }

        return payload;
    }

    private static IEnumerable<string> GetFingerprints(IReadOnlyCollection<DomainPin> results)
    {
        // Flattens every pin's fingerprint byte arrays into one sequence of uppercase hex strings.
        // For example, two pins with two fingerprints each give four strings.
        return results.SelectMany(domainPin => domainPin.Fingerprints).Select(Convert.ToHexString);
    }
}
