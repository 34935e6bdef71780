/*
 * Contract for deleting certificates from a store by issuer name.
 */
namespace ThreatProtectionService.Infrastructure.Interfaces
{
    public interface IPersonalCertificateStore
    {
        void DeleteOldIssuedCertificates(string issuer);
    }
}
