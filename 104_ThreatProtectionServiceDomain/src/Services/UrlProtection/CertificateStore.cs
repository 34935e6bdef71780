/*
 * Cleans up and checks the service's own certificates by delegating to a personal store and a root
 * store. RemoveOldCertificates asks both stores to delete old certificates whose issuer contains a
 * fixed substring. StoredCertIsValid fetches the installed root certificate by name and accepts it
 * only if it stays valid well past today.
 */
using System;
using ThreatProtectionService.Core.Interfaces.UrlMonitor;
using ThreatProtectionService.Core.Models.Certificate;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Domain.Services.UrlProtection
{
    public class CertificateStore : ICertificateStore
    {
        /// <summary>
        /// Safety margin in days: a certificate counts as valid only if it is still valid this many
        /// days from now, so it is treated as stale before it actually expires.
        /// </summary>
        public const int DaysToInvalidateOldCertificate = 30;
        private readonly IPersonalCertificateStore _personalStore;
        private readonly IRootCertificateStore _rootCertificateStore;

        public CertificateStore(
            IPersonalCertificateStore personalStore,
            IRootCertificateStore rootCertificateStore)
        {
            _personalStore = personalStore;
            _rootCertificateStore = rootCertificateStore;
        }

        public void RemoveOldCertificates()
        {
            var issuerSubstring = "LorbeRel S.A. ThreatProtection";
            // Both stores receive the same issuer substring, and the personal store is cleaned
            // first.
            _personalStore.DeleteOldIssuedCertificates(issuerSubstring);
            _rootCertificateStore.DeleteOldIssuedCertificates(issuerSubstring);
        }

        public bool StoredCertIsValid()
        {
            var currentCertificateWithExpiration = _rootCertificateStore.GetInstalled("LorbeRel S.A. -ThreatProtection");

            return CertificateIsValid(currentCertificateWithExpiration);
        }

        private bool CertificateIsValid(CertificateWithExpiration currentCertificateWithExpiration)
        {
            // A null result means nothing is installed and yields false. Worked example: a
            // certificate with ValidUntil 20 days ahead fails because it does not pass now plus 30
            // days, while one valid for 31 more days passes.
            return currentCertificateWithExpiration != null
                   && currentCertificateWithExpiration.ValidUntil > DateTime.Now.AddDays(DaysToInvalidateOldCertificate);
        }
    }
}
