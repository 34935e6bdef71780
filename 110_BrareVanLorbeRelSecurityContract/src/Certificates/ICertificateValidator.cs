namespace BrareVan.LorbeRel.Security.Contracts.Certificates;

/// <summary>
/// Validation gets a single call returning only true or false. Callers get no detail on why a chain
/// was rejected.
/// </summary>
public interface ICertificateValidator
{
    /// <summary>
    /// Validates sertificates from client side
    /// </summary>
    /// <param name="request">Request to validate</param>
    bool AreSslCertificatesValid(in ValidationRequest request);
}
