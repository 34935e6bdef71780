/*
 * Single entry point for exception reporting: SendException checks the consent-popup feature flag
 * and the stored consent, adds the current stack trace as metadata and hands everything to
 * IBugsnagReporter. Any exception along the way, including one from the feature-flag lookup, is
 * logged as a warning and swallowed, so the returned task never faults.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.Analytics.DataConsent;
using BrareVan.TelriRen.Shared.Analytics.DataConsent.Enums;
using BrareVan.TelriRen.Shared.FeatureConfig;

namespace BrareVan.TelriRen.Shared.CrashReporting
{
    public class CrashReporter : ICrashReporter
    {
        private readonly ILogger<CrashReporter> _logger;
        private readonly IBugsnagReporter _bugsnagReporter;
        private readonly IDataConsentStore _consentStore;
        private readonly IFeatureConfigProvider _featureConfigProvider;

        public CrashReporter(
            ILogger<CrashReporter> logger,
            IBugsnagReporter bugsnagReporter,
            IDataConsentStore consentStore,
            IFeatureConfigProvider featureConfigProvider)
        {
            _logger = logger;
            _bugsnagReporter = bugsnagReporter;
            _consentStore = consentStore;
            _featureConfigProvider = featureConfigProvider;
        }

        public async Task SendException(Exception exceptionToSend, bool markExceptionAsHandled = true)
        {
            try
            {
                // This consent gate applies only when the consent popup feature is on; the Bugsnag
                // reporter itself still sends nothing before full consent.
                if(await _featureConfigProvider.GetDataConsentPopupEnabled().ConfigureAwait(false)
                    && _consentStore.GetState()?.Status != DataConsentStatus.All)
                {
                    return;
                }

                // Captured at report time, so it records the call path into SendException; this
                // adds context when an exception was caught far from where it is reported.
                var additionalInfo = new Dictionary<string, object>
                {
                    { "LocalStackTrace", Environment.StackTrace }
                };

                _bugsnagReporter.SendException(exceptionToSend, additionalInfo, markExceptionAsHandled);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to send crash report");
            }
        }
    }
}
