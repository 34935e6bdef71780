/*
 * Decides from the collected certificate data whether a server certificate is accepted.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Certificates;

public interface IHttpCertificateValidator
{
    bool IsValid(HttpCertificateValidationData data);
}
