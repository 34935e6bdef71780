using BrareVan.LorbeRel.Security.Certificates.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Certificates;

public interface IFileSigningManager
{
    SigningCertificate? GetCertificate(string fileName);

    string GetChecksum(string fileName);
}
