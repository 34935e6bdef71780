namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Certificates;

public interface ICertificateValidator
{
    bool StoredCertIsValid(string issuer);
}
