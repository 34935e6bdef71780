/*
 * Owns a single MooseTracker and its lifecycle: StartWorker builds and starts it, lets
 * IDeviceContextSetter attach device context, then sends a first debug log event, while StopWorker
 * and Dispose stop it. Other classes reach the tracker through GetTracker, which logs and reports
 * to the crash reporter instead of returning a tracker when StartWorker has not run.
 * SendDevLogEvent packs a message and an integer as JSON and sends them with a fixed list of
 * context paths, logging failures rather than throwing. Consent changes are forwarded only once a
 * tracker exists.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MooseCore;
using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.ContextSetter;
using BrareVan.TelriRen.Shared.CrashReporting;

namespace BrareVan.TelriRen.Shared.Analytics
{
    public class MooseTrackerWrapper : IMooseTrackerWrapper, IDisposable
    {
        private readonly ILogger<MooseTrackerWrapper> _logger;
        private readonly IDeviceContextSetter _deviceContextSetter;
        private readonly ICrashReporter _crashReporter;

        /// <summary>
        /// Null until StartWorker assigns it; GetTracker and SetConsentLevel check for that, while
        /// the other members assume it is set.
        /// </summary>
        private MooseTracker _mooseTracker;

        private const string Environment = "prod";
        private const string ApiUrl = "https://events.example";
        
        /// <summary>
        /// Context paths attached to every debug log event, covering application name and version,
        /// device hardware, browsers, admin status, location and time zone.
        /// </summary>
        private readonly string[] _contextPaths = new []
        {
            "application.bridalialite.name",
            "application.bridalialite.version",
            "device.brand",
            "device.browser.default",
            "device.browser.list",
            "device.cpu.architecture",
            "device.cpu.brand",
            "device.cpu.cpus",
            "device.cpu.frequency",
            "device.cpu.model",
            "device.dot_net_version",
            "device.fp",
            "device.is_machine_admin",
            "device.location.city",
            "device.location.country",
            "device.location.region",
            "device.model",
            "device.os",
            "device.ram.available_memory",
            "device.ram.total_memory",
            "device.resolution",
            "device.storage.available_space",
            "device.storage.brand",
            "device.storage.total_capacity",
            "device.time_zone",
            "device.type"
        };

        public MooseTrackerWrapper(ILogger<MooseTrackerWrapper> logger, IDeviceContextSetter deviceContextSetter, ICrashReporter crashReporter)
        {
            _logger = logger;
            _deviceContextSetter = deviceContextSetter;
            _crashReporter = crashReporter;
        }
        
        public async Task StartWorker()
        {
            // Created here rather than in the constructor, so building the wrapper does no tracker
            // work; consent starts at NonEssential, and the callback discards both of its
            // arguments.
            _mooseTracker = new MooseTracker(ApiUrl, "app-events", Environment, 60, ConsentLevel.NonEssential, (_, _) => {});
            
            _logger.LogInformation("Starting fendato");
            
            // The tracker is started before the device context is set, and the startup debug event
            // is sent only after that context call has been awaited.
            _mooseTracker.Start();
            await _deviceContextSetter.SetDeviceContext(_mooseTracker);
            await SendDevLogEvent("Moose started");
        }

        public Task StopWorker()
        {
            return _mooseTracker.Stop();
        }
        
        /// <summary>
        /// Any exception from serialising or sending, including one caused by a tracker that is
        /// still null, is logged and swallowed, so callers never see a failure.
        /// </summary>
        public async Task SendDevLogEvent(string message, int arbitraryValue = 0)
        {
            try
            {
                var serializedParameters = GetSerializedParameters(message, arbitraryValue);
                
                await _mooseTracker.SendDebuggerLoggingLog(serializedParameters, _contextPaths);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error while sending event: ");
            }
        }

        /// <summary>
        /// Returns null when StartWorker has not run, and logs and sends a crash report on every
        /// such call, so callers must handle a null result.
        /// </summary>
        public MooseTracker GetTracker()
        {
            if(_mooseTracker != null)
            {
                return _mooseTracker;
            }
            
            _logger.LogError("Fendato worker is not started");
            _crashReporter.SendException(new NullReferenceException("Fendato worker is not started"));
            return null;
        }

        public void SetConsentLevel(bool onlyEssential)
        {
            // true maps to Essential and false to NonEssential; before StartWorker the call does
            // nothing, and the choice is not stored for later.
            _mooseTracker?.SetConsentLevel( onlyEssential ? ConsentLevel.Essential : ConsentLevel.NonEssential);
        }

        /// <summary>
        /// Builds a JSON object with two properties; for example, ("Moose started", 0) gives
        /// {"message":"Moose started","arbitraryValue":0}.
        /// </summary>
        private static string GetSerializedParameters(string message, int arbitraryValue)
        {
            var additionalProperties = new Dictionary<string, object>
            {
                ["message"] = message,
                ["arbitraryValue"] = arbitraryValue,
            };
            return JsonSerializer.Serialize(additionalProperties);
        }

        /// <summary>
        /// Because the method is async void, Dispose returns to its caller at the first await
        /// without waiting for Stop to finish; failures are logged and sent to the crash reporter
        /// rather than thrown.
        /// </summary>
        public async void Dispose()
        {
            try
            {
                await _mooseTracker.Stop();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to stop fendato worker");
                _crashReporter.SendException(ex);
            }
        }
    }
}
