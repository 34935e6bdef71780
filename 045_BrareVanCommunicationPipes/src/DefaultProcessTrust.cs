using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.PipeTypes.Trust;

namespace BrareVan.Communication.Pipes;

/// <summary>
/// Trust is validated by comparing the certificate that was used to sign the peer executable with a known hash list.
/// A certificate for the host process is added to the list on construction.
/// Additional certificates can be added to the list by calling <see cref="ICertificateHashStorage.Add"/>.
/// </summary>
/// <remarks>Access to the pipe MUST BE EXPLICITLY restricted</remarks>
public sealed class DefaultProcessTrust : IProcessTrust, IProcessInfo
{
    private readonly ConcurrentDictionary<int, ProcessLogInfo> _knownProcesses = new();
    private readonly ICertificateHashStorage _certStorage;

    public DefaultProcessTrust(ICertificateHashStorage certStorage)
    {
        _certStorage = certStorage;
        // Fails construction if the host process cannot be resolved, so a trust instance never
        // exists without its own process recorded.
        ProcessSource source = Environment.ProcessId.GetSource()
            .GetValue(ex => new InvalidOperationException($"'{nameof(DefaultProcessTrust)}' with no valid host process. Unusual {nameof(Environment)}.", ex));
        // The host is cached first so log info for it is available even if the signature check
        // below throws.
        _knownProcesses.TryAdd(source.Id, source.ToLogInfo());
        ProcessTrust trust = source.TryGetProcessTrust()
            .GetValue(x => new InvalidOperationException($"'{nameof(DefaultProcessTrust)}' with no valid host process. Should be explicitly not signed or with a valid cert.", x));
        // Only two states are accepted: signed with a certificate hash, or explicitly unsigned
        // with a null hash. Any other result, or a mismatched hash, throws.
        if ((trust is { Result: ProcessTrustResult.Ok, CertHash: not null }) ||
            (trust is { Result: ProcessTrustResult.TrustNotSigned, CertHash: null }))
        {
            // For an unsigned host this adds null, so unsigned peers are later matched against
            // that null entry.
            _certStorage.Add(trust.CertHash);
        }
        else
        {
            throw new InvalidOperationException($"'{nameof(DefaultProcessTrust)}' host process signature state '{trust.Result}' is not usable for trust. Should be explicitly not signed or with a valid cert.");
        }
    }

    public bool IsTrusted(int foreignProcessId, SecurityIdentifier foreignOwnerGroup)
    {
        // Access denied while resolving the peer is turned into an AccessDenied trust value
        // instead of an exception, so the LocalSystem check below can still apply.
        ProcessTrust trust = foreignProcessId.GetSource()
            .Select(source =>
            {
                // The peer is cached before its signature is checked, so log info exists even when
                // the check then fails.
                _knownProcesses.TryAdd(source.Id, source.ToLogInfo());
                return source.TryGetProcessTrust();
            },
            ex => ex.IsAccessDenied() ? new ProcessTrust(ProcessTrustResult.AccessDenied, null) : (Result<ProcessTrust, Exception>)ex)
            .GetValue(ex => new PipeTrustException(ex.Message, ex.AsNoTrustReason() ?? "unknown", ex));
        // The only path that returns true without a certificate match; it requires both a denied
        // query and a LocalSystem owner.
        if (trust is { Result: ProcessTrustResult.AccessDenied, CertHash: null } && foreignOwnerGroup.IsWellKnown(WellKnownSidType.LocalSystemSid))
        {
            // Allow only in cases when connected by elevated process where process information query failed.
            // DOS and spoofing is possible.
            return true;
        }

        // Same two accepted states as for the host; a signed peer must match a stored hash, an
        // unsigned one matches only if the host stored null.
        if ((trust is { Result: ProcessTrustResult.Ok, CertHash: not null }) ||
            (trust is { Result: ProcessTrustResult.TrustNotSigned, CertHash: null }))
        {
            return _certStorage.Contains(trust.CertHash);
        }
        // Every other result throws rather than returning false, so callers see the reason string.
        throw new PipeTrustException($"Process ID '{foreignProcessId}' not trusted because '{trust.Result}'.", trust.Result.ToString(), null);
    }

    public ProcessLogInfo? GetLogInfo(int foreignProcessId)
    {
        // Returns null for a process never seen by the constructor or IsTrusted.
        return _knownProcesses.GetValueOrDefault(foreignProcessId);
    }

    [SuppressMessage("Style", "IDE0047:Remove unnecessary parentheses", Justification = "Clarify joint types")]
    public string GetTrustInfo() => $"ProcessTrust based on cert hashes [{_certStorage.Hashes.Format()}]";
}
