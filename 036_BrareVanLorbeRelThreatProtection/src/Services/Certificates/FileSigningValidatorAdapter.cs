using BrareVan.LorbeRel.Security.Certificates.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Certificates;

internal sealed class FileSigningValidatorAdapter(IFileSigningValidatorWrapper validator) : IFileSigningValidatorAdapter
{
    public bool IsValid(string fileName, SigningCertificate certificate) => validator.IsValid(fileName, certificate);
}
