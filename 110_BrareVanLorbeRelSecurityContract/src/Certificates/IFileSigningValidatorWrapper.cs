/*
 * Declares a check of a file's signing, either against a given SigningCertificate or without one.
 */
using System.Security.Cryptography.X509Certificates;
using BrareVan.LorbeRel.Security.Contracts.Models.Certificates;

namespace BrareVan.LorbeRel.Security.Contracts.Certificates;

public interface IFileSigningValidatorWrapper
{
    bool IsValid(string fileName, SigningCertificate certificateInfo);
    bool IsValid(string fileName);
}
