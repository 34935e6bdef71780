/*
 * Clears older issued certificates from the personal and root stores, and reports whether the
 * installed root certificate is still within its validity period.
 */
using ThreatProtectionService.Core.Interfaces.WebMonitor;
using ThreatProtectionService.Core.Models.Certificate;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Domain.Services.WebProtection;

public class CertificateStore : ICertificateStore

{
    private readonly IPersonalCertificateStore _personalStore;
    private readonly IRootCertificateStore _rootCertificateStore;

    public CertificateStore(IPersonalCertificateStore personalStore, IRootCertificateStore rootCertificateStore)
    {
        _personalStore = personalStore;
        _rootCertificateStore = rootCertificateStore;
    }

    public void RemoveOldCertificates()
    {
        // Both stores are cleaned with the same issuer name, the personal store first.
        _personalStore.DeleteOldIssuedCertificates("LorbeRel S.A. ThreatProtection");
        _rootCertificateStore.DeleteOldIssuedCertificates("LorbeRel S.A. ThreatProtection");
    }

    public bool StoredCertIsValid()
    {
        // A null lookup result counts as invalid.
        return CertificateIsValid(_rootCertificateStore.GetInstalled("LorbeRel S.A. -ThreatProtection"));
    }

    private bool CertificateIsValid(CertificateWithExpiration? currentCertificateWithExpiration)
    {
        if (currentCertificateWithExpiration != null)
        {
            DateTime? validUntil = currentCertificateWithExpiration.ValidUntil;
            DateTime now = DateTime.Now;
            // A certificate with no end date is treated as invalid, not as never expiring.
            if (!validUntil.HasValue)
            {
                return false;
            }
            // This compares against local time with a strict greater-than, so a ValidUntil equal
            // to now already fails.
            return validUntil.GetValueOrDefault() > now;
        }

        return false;
    }
}
