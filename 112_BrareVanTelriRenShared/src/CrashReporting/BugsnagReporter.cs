/*
 * Sends exceptions to Bugsnag only once full data consent is given: the client is created lazily
 * on the first call made while the consent status is All, and earlier calls return without
 * reporting. Each report is marked handled or unhandled as requested. The notify callback then
 * either clears the event metadata or attaches the sanitised additional information, with a device
 * fingerprint as the user id.
 */
using System;
using System.Collections.Generic;
using Bugsnag;
using Bugsnag.Payload;
using Exception = System.Exception;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.Core;
using BrareVan.TelriRen.Shared.Analytics.DataConsent;
using BrareVan.TelriRen.Shared.Analytics.DataConsent.Enums;
using Event = Bugsnag.Payload.Event;

namespace BrareVan.TelriRen.Shared.CrashReporting
{
    public class BugsnagReporter : IBugsnagReporter
    {
        private readonly IBugsnagPayloadSanitizer _bugsnagPayloadSanitizer;
        private readonly IBugsnagClientInitializer _bugsnagClientInitializer;
        private readonly ILogger<BugsnagReporter> _logger;
        private readonly IDataConsentStore _dataConsentStore;
        
        private Client _bugsnagClient;
        
        public BugsnagReporter(IBugsnagPayloadSanitizer bugsnagPayloadSanitizer, IBugsnagClientInitializer bugsnagClientInitializer, ILogger<BugsnagReporter> logger, IDataConsentStore dataConsentStore)
        {
            _bugsnagPayloadSanitizer = bugsnagPayloadSanitizer;
            _bugsnagClientInitializer = bugsnagClientInitializer;
            _logger = logger;
            _dataConsentStore = dataConsentStore;
        }
        
        public void SendException(Exception exception, Dictionary<string, object> additionalInfo, bool markExceptionAsHandled = true)
        {
            // Consent is checked only while no client exists; once created, the client is reused
            // even if consent changes later.
            if(_bugsnagClient is null)
            {
                if(_dataConsentStore.GetState().Status != DataConsentStatus.All)
                {
                    return;
                }
                // Stored so that later calls skip both the consent check and initialisation.
                _bugsnagClient = SetupBugsnagClient();
            }

            var handledState = markExceptionAsHandled ? HandledState.ForHandledException() : HandledState.ForUnhandledException();
            
            _bugsnagClient.Notify(exception, handledState, report =>
            {
                AddMetadata(report, additionalInfo);
            });
        }
        
        private Client SetupBugsnagClient()
        {
            return _bugsnagClientInitializer.Initialize(_bugsnagPayloadSanitizer, _logger);
        }
        
        private void AddMetadata(Report report, Dictionary<string, object> additionalInfo)
        {
            // With no additional information, all metadata already on the event is cleared, so the
            // report carries none.
            if(additionalInfo is null || additionalInfo.Count == 0)
            {
                report.Event.Metadata.Clear();
                return;
            }
            
            // The caller's dictionary is sanitised in place and then attached, so the masked
            // values are also visible to the caller.
            _bugsnagPayloadSanitizer.SanitizeCollection(additionalInfo);
            report.Event.Metadata["Additional information"] = additionalInfo;

            // The user id is set only on this branch; reports without additional information carry
            // no fingerprint.
            report.Event.User ??= new User();
            report.Event.User.Id = DevicePropertiesGetter.DeviceFingerPrint();
        }
    }
}
