/*
 * Removes every certificate whose issuer name matches the given string from the LocalMachine store
 * it is called on. It logs the removal, and it catches and logs any failure (opening, searching or
 * removing) instead of throwing, so callers can go on to the next store.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Diagnostics.Internal;

internal static class CertificateStoreExtension
{
    public static void DeleteIssuedCertificates(this StoreName storeName, string issuer, ILogger logger)
    {
        try
        {
            using var storeMy = new X509Store(storeName, StoreLocation.LocalMachine);
            storeMy.Open(OpenFlags.ReadWrite);

            // validOnly is false, so expired or untrusted certificates are matched and removed
            // too.
            var issuedCerts = storeMy.Certificates.Find(X509FindType.FindByIssuerName, issuer, false);
            if (issuedCerts?.Count > 0)
            {
                logger.LogInformation("Removing {StoreName} store certificate", storeName);
                storeMy.RemoveRange(issuedCerts);
            }
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed to delete from {StoreName}", storeName);
        }
    }
}
