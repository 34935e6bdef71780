/*
 * Declares an asynchronous operation that adds a certificate as trusted.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Certificates;

public interface ICertificatesManagerClient
{
    Task AddTrustedCertificate(X509Certificate2 cert);
}
