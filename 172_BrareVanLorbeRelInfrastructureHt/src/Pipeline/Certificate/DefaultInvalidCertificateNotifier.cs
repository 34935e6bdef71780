/*
 * Both methods have empty bodies, so saving a chain and notifying about a domain have no effect.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Certificate;

using System.Security.Cryptography.X509Certificates;

internal class DefaultInvalidCertificateNotifier : IInvalidCertificateNotifier
{
    public void SaveInvalidCertificate(string domain, X509Chain chain)
    {
    }

    public void Notify(string domain)
    {
    }
}
