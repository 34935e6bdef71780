/*
 * Reads and deletes certificates by issuer in the local machine trusted root store. A lookup picks
 * the certificate with the latest expiry among the issuer's matches and returns it as PEM text
 * together with that expiry.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Models.Certificate;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Windows.Certificate
{
    public class RootCertificateStore : CertificateStoreBase, IRootCertificateStore
    {
        private readonly ILogger<RootCertificateStore> _logger;

        public RootCertificateStore(ILogger<RootCertificateStore> logger,
            ICrashReporting crashReporting) : base(crashReporting, logger)
        {
            _logger = logger;
        }

        public void DeleteOldIssuedCertificates(string issuer)
        {
            DeleteIssuedCertificates(issuer, StoreName.Root);
        }

        /// <summary>
        /// Gets store certificate installed on pc by issuer
        /// </summary>
        /// <param name="issuer">Store certificate`s issuer </param>
        /// <returns>Installed store certificate</returns>
        public CertificateWithExpiration GetInstalled(string issuer)
        {
            X509Certificate2Collection certsByIssuer = FindByIssuer(issuer, StoreName.Root);
            _logger.LogInformationForReport("Found {CertsByIssuerCount} matching certificates", certsByIssuer?.Count);

            // A null collection makes this lifted comparison false, so the separate null check
            // below is what handles a failed search.
            if (certsByIssuer?.Count < 1)
            {
                return null;
            }

            if (certsByIssuer == null)
            {
                return null;
            }

            // When there are several matches, the one with the latest NotAfter wins. For example,
            // of certificates expiring in one year and in three years, the three-year one is
            // returned.
            X509Certificate2 certificate = certsByIssuer
                .Cast<X509Certificate2>()
                .OrderByDescending(x => x.NotAfter)
                .FirstOrDefault();
            var publicCerticate = GetCertificate(certificate);
            return new CertificateWithExpiration()
            {
                Public = publicCerticate,
                ValidUntil = certificate?.NotAfter
            };
        }

        /// <summary>
        /// Exports the DER bytes and Base64-encodes them with a line break every 76 characters,
        /// between BEGIN and END CERTIFICATE lines, which gives PEM text.
        /// </summary>
        private string GetCertificate(X509Certificate2 certificate)
        {
            var builder = new StringBuilder();
            builder.AppendLine("-----BEGIN CERTIFICATE-----");
            builder.AppendLine(Convert.ToBase64String(certificate.Export(X509ContentType.Cert), Base64FormattingOptions.InsertLineBreaks));
            builder.AppendLine("-----END CERTIFICATE-----");
            return builder.ToString();
        }
    }
}
