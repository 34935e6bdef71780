/*
 * Creates a native instance from the given features and routes its JSON events to typed handlers.
 * The constructor keeps the event and log callbacks in fields before passing them to
 * CreateNewTelio. OnEvent reads each message once for its type tag alone, then a second time as
 * the matching typed event for the node, relay or error handler.
 */
using System;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using DraviRel.Telio.Common;
using DraviRel.Telio.TelioResults;
using DraviRel.Telio.Entities.TelioFeatures;
using DraviRel.Telio.Utilities;
using DraviRel.Telio.Entities;

namespace DraviRel.Telio
{
    public class TelioWrap : TelioInstance
    {
        private readonly ITelioLogging _telioLogging;
        private readonly EventDelegate _onEvent;
        private readonly LoggerDelegate _onLog;

        /// <summary>
        /// Create new telio instance with provided settings.
        /// </summary>
        public TelioWrap(
            ITelioLogging telioLogging,
            TelioFeaturesBuilder? telioFeatures = null)
        {
            _telioLogging = telioLogging;
            _onEvent = OnEvent;
            _onLog = telioLogging.Log;

            // When no features are given, a builder with nothing added is used.
            telioFeatures ??= new();
            Instance = CreateNewTelio(
                telioFeatures: telioFeatures,
                onEvent: _onEvent,
                logLevel: _telioLogging.LogLevel,
                onTelioLog: _onLog);
        }

        private void OnEvent(string message)
        {
            OnLogAction(TelioLogLevel.LogDebug, $"OnEvent: {message}");

            // The first pass reads only the type tag; the body is parsed as an empty type and
            // thrown away.
            var eventEmpty = message.FromJson<TelioEmptyEvent>();
            var eventType = eventEmpty.Type;
            // A missing type leaves the default empty string, so such messages stop here with a
            // warning.
            if (string.IsNullOrWhiteSpace(eventType))
            {
                _telioLogging.Log(TelioLogLevel.LogWarning, $"Unhandled Telio JSON event: {message}");
                return;
            }

            // Types other than node, relay and error fall through, leaving only the debug log
            // written above.
            switch (eventType)
            {
                case "node":
                    {
                        var telioNodeEvent = message.FromJson<TelioNodeEvent>();
                        OnEventAction(telioNodeEvent);
                    }

                    break;

                case "relay":
                    {
                        var telioRelayEvent = message.FromJson<TelioRelayEvent>();
                        OnRelayAction(telioRelayEvent);
                    }

                    break;

                case "error":
                    {
                        var telioErrorEvent = message.FromJson<TelioErrorEvent>();
                        OnErrorAction(telioErrorEvent);
                    }

                    break;
            }
        }
    }
}
