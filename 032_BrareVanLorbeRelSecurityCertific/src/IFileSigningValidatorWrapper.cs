/*
 * Declares two file checks, with or without a given signing certificate.
 */
namespace BrareVan.LorbeRel.Security.Certificates.Contracts;

public interface IFileSigningValidatorWrapper
{
    bool IsValid(string fileName, SigningCertificate certificateInfo);
    bool IsValid(string fileName);
}
