using ThreatProtectionService.Core.Models.Certificate;

namespace ThreatProtectionService.Infrastructure.Interfaces
{
    public interface IRootCertificateStore
    {
        /// <summary>
        /// Deletes every certificate from the issuer in the machine's root store.
        /// </summary>
        void DeleteOldIssuedCertificates(string issuer);

        /// <summary>
        /// Finds store certificate by certificate issuer
        /// </summary>
        /// <param name="issuer">Certificate issuer</param>
        /// <returns>Certificate with its expiration if found, otherwise null</returns>
        CertificateWithExpiration GetInstalled(string issuer);
    }
}
