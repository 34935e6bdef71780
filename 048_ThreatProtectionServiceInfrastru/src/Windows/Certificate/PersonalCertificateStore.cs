/*
 * Deletes certificates by issuer from the local machine Personal (My) store. Searching, removal
 * and error handling come from the base class.
 */
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Windows.Certificate
{
    public class PersonalCertificateStore : CertificateStoreBase, IPersonalCertificateStore
    {
        public PersonalCertificateStore(ICrashReporting crashReporting, 
            ILogger<PersonalCertificateStore> logger) : base(crashReporting, logger)
        { }

        /// <summary>
        /// Store failures are logged and reported, not thrown.
        /// </summary>
        public void DeleteOldIssuedCertificates(string issuer)
        {
            DeleteIssuedCertificates(issuer, StoreName.My);
        }
    }
}
