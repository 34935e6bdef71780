/*
 * Exposes a gRPC call that stores a caller-supplied certificate in the certificates repository,
 * marked as trusted.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Annotations;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.ServiceProxy.Certificates;

namespace LorbeRel.Service.Certificates;

public sealed class CertificatesGrpc
    : IGrpcService<ICertificatesGrpc>, ICertificatesGrpc
{
    private readonly ICertificatesRepository _certificatesRepository;

    public CertificatesGrpc(ICertificatesRepository certificatesRepository)
    {
        _certificatesRepository = certificatesRepository;
    }

    public async Task AddTrustedCertificate(X509Certificate2 cert)
    {
        // Builds a fresh certificate from the encoded bytes alone, so what is stored holds only
        // the certificate data and none of the incoming instance's key or handle state.
        var dumpedCert = new X509Certificate2(cert.RawData);
        _certificatesRepository.AddCertificate(dumpedCert, trusted: true);
        await Task.CompletedTask;
    }
}
