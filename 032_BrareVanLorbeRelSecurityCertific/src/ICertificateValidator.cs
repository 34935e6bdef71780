/*
 * Declares the contract that judges SSL certificates from one request.
 */
namespace BrareVan.LorbeRel.Security.Certificates.Contracts;

public interface ICertificateValidator
{
    /// <summary>
    /// Request is passed by readonly reference, so the struct is not copied.
    /// </summary>
    bool AreSslCertificatesValid(in ValidationRequest request);
}
