using BrareVan.LorbeRel.Security.Certificates.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Certificates;

public interface IFileSigningValidatorAdapter
{
    bool IsValid(string fileName, SigningCertificate certificate);
}
