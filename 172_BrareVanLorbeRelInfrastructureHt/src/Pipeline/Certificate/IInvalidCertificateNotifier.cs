/*
 * Stores an invalid certificate chain per domain and raises a notification for that domain.
 */
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Certificate;

public interface IInvalidCertificateNotifier
{
    void SaveInvalidCertificate(string domain, X509Chain chain);

    void Notify(string domain);
}
