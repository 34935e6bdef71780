using System.Security.Cryptography.X509Certificates;

namespace LorbeRel.ServiceProxy.Certificates;

public interface ICertificatesGrpc
{
    Task AddTrustedCertificate(X509Certificate2 cert);
}
