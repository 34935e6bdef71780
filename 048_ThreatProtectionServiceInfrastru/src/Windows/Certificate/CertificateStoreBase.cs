/*
 * Shared helpers for finding and deleting certificates in the local machine certificate stores.
 * Every operation goes through StoreInteractor, which opens the named store read-write, runs a
 * delegate and closes the store. Failures are logged, passed to crash reporting and turned into a
 * default result. The find methods feed the delete methods, so a delete opens the store once to
 * search and again to remove.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using ThreatProtectionService.Core.Interfaces.CrashReporting;

namespace ThreatProtectionService.Infrastructure.Windows.Certificate
{
    public class CertificateStoreBase
    {
        private readonly ILogger _logger;
        private readonly ICrashReporting _crashReporting;

        public CertificateStoreBase(ICrashReporting crashReporting, ILogger logger)
        {
            _logger = logger;
            _crashReporting = crashReporting;
        }

        /// <summary>
        /// Matches include expired or untrusted certificates because the search is not limited to
        /// valid ones. A null collection means the search itself failed, and then nothing is
        /// removed.
        /// </summary>
        protected internal void DeleteIssuedCertificates(string issuer, StoreName storeName)
        {
            var toDelete = FindByIssuer(issuer, storeName);

            if (toDelete != null && toDelete.Count > 0)
            {
                _logger.LogInformationForReport("Removing {StoreName} store certifacte", storeName);

                StoreInteractor(store => store.RemoveRange(toDelete), storeName);
            }
        }

        /// <summary>
        /// Keeps only certificates whose SerialNumber string equals serial exactly, with case
        /// counting. Every other certificate from the issuer is removed, each in its own store
        /// opening. A failed search yields an empty collection, so nothing is removed.
        /// </summary>
        protected internal void DeleteIssuedCertificatesWithWrongSerial(string issuer, string serial, StoreName storeName)
        {
            var certificatesWithDifferentThumbnails = FindByIssuer(issuer, storeName) ?? new X509Certificate2Collection();

            foreach (var cert in certificatesWithDifferentThumbnails)
            {
                if (!cert.SerialNumber.Equals(serial))
                {
                    _logger.LogInformationForReport("Removing TrustedRoot store certifacte");

                    StoreInteractor(store =>store.Remove(cert), storeName);
                }
            }
        }

        protected internal X509Certificate2Collection FindByIssuer(string issuer, StoreName storeName)
        {
            return StoreInteractor(store => store.Certificates.Find(X509FindType.FindByIssuerName, issuer, false),
                storeName);
        }

        protected internal X509Certificate2Collection FindByIssuerAndSerial(string issuer, string serial, StoreName storeName)
        {
            return StoreInteractor(store => store.Certificates
                .Find(X509FindType.FindByIssuerName, issuer, false)
                .Find(X509FindType.FindBySerialNumber, serial, false),
                storeName);
        }

        protected internal void StoreInteractor(Action<X509Store> storeAction, StoreName storeName)
        {
            _ = StoreInteractor(x =>
            {
                storeAction(x);
                return true;
            }, storeName);
        }

        /// <summary>
        /// On any exception default(T) is returned, so collection results come back null and
        /// callers must allow for that. Crash reporting is skipped when no reporter was supplied.
        /// </summary>
        protected internal T StoreInteractor<T>(Func<X509Store, T> storeAction, StoreName storeName)
        {
            try
            {
                var store = new X509Store(storeName, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadWrite);
                var action = storeAction(store);
                store.Close();
                return action;
            }
            catch (Exception e)
            {
                _logger.LogErrorForReport(e, e.Message);
                _crashReporting?.SendException(e);
            }

            return default(T);
        }
    }
}
