/*
 * Decides whether a user must be asked to close Firefox. It first asks the certificate store to
 * remove old certificates, then checks whether firefox.exe runs under the given user and domain
 * and whether the stored certificate is valid. The answer is true only when Firefox is running and
 * the certificate is not valid, and all three values are logged.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.WebMonitor;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.FireFox
{
    public class FirefoxCloseDetector : IFirefoxCloseDetector
    {
        private readonly IProcessInformationService _processInformationService;
        private readonly ICertificateStore _certificateStore;
        private readonly ILogger<FirefoxCloseDetector> _logger;

        public FirefoxCloseDetector(
            IProcessInformationService processInformationService,
            ICertificateStore certificateStore,
            ILogger<FirefoxCloseDetector> logger)
        {
            _processInformationService = processInformationService;
            _certificateStore = certificateStore;
            _logger = logger;
        }

        /// <summary>
        /// Cleanup runs before the validity check, so validity is judged on the store as it is
        /// after removal. Any exception from these calls is logged and rethrown, so callers never
        /// get a false answer for a failed check.
        /// </summary>
        public bool CloseIsRequired(string userName, string userDomain)
        {
            try
            {
                _certificateStore.RemoveOldCertificates();
                bool firefoxIsRunning = _processInformationService.IsProcessRunningForUser(
                    "firefox.exe", userName, userDomain);
                bool certIsValid = _certificateStore.StoredCertIsValid();
                bool showDemander = firefoxIsRunning && !certIsValid;
                _logger.LogInformationForReport("Checking Firefox: Running {FirefoxIsRunning}, CertValid: {CertIsValid}, ShowDemander {ShowDemander}", firefoxIsRunning, certIsValid, showDemander);
                return showDemander;
            }
            catch (Exception exception)
            {
                _logger.LogErrorForReport(exception, "Exception while running firefox, cert and demander check.");
                throw;
            }
        }
    }
}
