/*
 * Adds a certificate to the trusted set by forwarding the call through a pipe caller for the
 * certificates service. The caller is obtained once from pipe discovery in the constructor and
 * then reused for every call.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Discovery;
using LorbeRel.Core.Interfaces.Certificates;
using LorbeRel.ServiceProxy.Certificates;

namespace BrareVan.LorbeRel.Security.Certificates
{
    internal class CertificatesManagerClient : ICertificatesManagerClient
    {
        private readonly PipeCaller<ICertificatesGrpc> _client;

        public CertificatesManagerClient(IPipeDiscovery pipeDiscovery)
        {
            _client = pipeDiscovery.GetCaller<ICertificatesGrpc>();
        }

        public Task AddTrustedCertificate(X509Certificate2 cert)
        {
            return _client.InvokeFirst(x => x.AddTrustedCertificate(cert));
        }
    }
}
