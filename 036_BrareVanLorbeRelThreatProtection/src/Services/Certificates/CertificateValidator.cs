using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Certificates;

/// <summary>
/// Looks for the certificate the service installed in the machine's root store: valid while one
/// issued by the given name has not expired.
/// </summary>
internal sealed class CertificateValidator : ICertificateValidator
{
    public bool StoredCertIsValid(string issuer)
    {
        using var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
        store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
        return store.Certificates.Find(X509FindType.FindByIssuerName, issuer, false)
            .Any(certificate => certificate.NotAfter > DateTime.Now);
    }
}
