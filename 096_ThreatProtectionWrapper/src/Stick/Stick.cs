/*
 * Wraps a native library reached through StickWrapper. Init reads settings and creates the native
 * instance once, giving it the API URL and the log and token-renewal callbacks; on every call it
 * then pushes the access token and checks that the library reports itself configured. The
 * _libInitialized flag is shared by Init and Destroy and decides whether the next Init builds a
 * new instance. Native code calls back into LogCallback, which turns pointer-and-length strings
 * and a field array into log lines. It also calls RenewTokenCallback, which asks the token service
 * for a new token and hands it back through SetApiToken.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Models.Stick;
using ThreatProtectionService.Infrastructure.Interfaces;
using ThreatProtectionService.Infrastructure.Interfaces.Wrapper;
using BrareVan.FendaTo.BridaLia;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.Infrastructure.Logging.Extensions;
using ThreatProtection.Wrapper.Extensions;

namespace ThreatProtection.Wrapper.Stick
{
    public class Stick : IStick, IDisposable
    {
        private readonly ITokenService _tokenService;
        private readonly IThreatProtectionSettings _settings;
        private readonly ILogger<Stick> _logger;
        private readonly IDeveloperAnalytics _developerAnalytics;
        /// <summary>
        /// Set only after the native instance, URL and callbacks are in place; Destroy clears it so
        /// a later Init builds everything again.
        /// </summary>
        private bool _libInitialized = false;

        /// <summary>
        /// Held in fields so the delegates stay reachable by the garbage collector while this
        /// object lives, since native code keeps only a function pointer to them.
        /// </summary>
        private StickWrapper.StickCallbackLog _logCallback;
        private StickWrapper.StickCallbackRenewToken _renewTokenCallback;

        public Stick(
            ILogger<Stick> logger,
            ITokenService tokenService,
            IThreatProtectionSettings settings,
            IDeveloperAnalytics developerAnalytics)
        {
            _logger = logger;
            _tokenService = tokenService;
            _settings = settings;
            _developerAnalytics = developerAnalytics;

            _logCallback = LogCallback;
            _renewTokenCallback = RenewTokenCallback;
        }

        /// <summary>
        /// Errors are logged, never thrown: every exception is caught below, including the one
        /// raised when IsConfigured is false. The token is set on every call, even when the library
        /// already exists, so repeated calls refresh it.
        /// </summary>
        public void Init(string accessToken)
        {
            try
            {
                var settings = _settings.Get();

                // When the feature is off, nothing native is touched and the token is not stored.
                if (!settings.StickEnabled)
                {
                    return;
                }

                if (!_libInitialized)
                {
                    string mappingsDatabaseDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                    // The ?? operator falls back only on null, so an empty UrlMonitoringEndpoint
                    // is not replaced and leads to the missing-URL branch below.
                    string url = settings.UrlMonitoringEndpoint ?? settings.WebMonitoringEndpoint;
                    if (string.IsNullOrEmpty(url))
                    {
                        // Returns before StickCreate and leaves _libInitialized false, so a later
                        // Init with a configured URL tries again.
                        _developerAnalytics.SendDeveloperAnalyticsEvent("Stick API URL is missing in configuration.",
                            LogLevel.Warning, -1);
                        return;
                    }

                    _logger.LogInformationForReport("Creating Stick library instance.");
                    var result = StickCreate(mappingsDatabaseDir);

                    SetApiUrl(url);

                    // we need to create callbacks before using stick API because managed Delegate is copied to native function pointer
                    _logCallback = LogCallback;
                    _renewTokenCallback = RenewTokenCallback;

                    StickWrapper.StickSetLogCallback(_logCallback);
                    StickWrapper.StickSetRenewTokenCallback(_renewTokenCallback);

                    _libInitialized = true;
                    _logger.LogInformationForReport("Stick library initialized.");
                }

                SetApiToken(accessToken);

                // A false result becomes an exception so that it lands in the same error report as
                // other startup failures.
                if (!IsConfigured())
                {
                    throw new Exception("Stick library initialization failed. Stick->IsConfigured=False.");
                }
            }
            catch (Exception ex)
            {
                _logger.LogErrorReport(ex, "Stick init during app startup failed.");
            }
        }

        /// <summary>
        /// Converts the native UTF-8 version string; a null pointer yields an empty string.
        /// </summary>
        public string GetVersion()
        {
            return Marshal.PtrToStringUTF8(StickWrapper.StickGetVersion()) ?? string.Empty;
        }

        private StickResult StickCreate(string dbPath)
        {
            // Native setters take the length in UTF-8 bytes, not chars. For example, "abc" is 3
            // bytes for 3 chars, but "é" is 2 bytes for 1 char.
            var dbPathSize = (nuint)System.Text.Encoding.UTF8.GetByteCount(dbPath);
            StickResult result = StickWrapper.StickCreate(dbPath, dbPathSize);
            // A non-OK result is logged here and also returned to the caller.
            if (result != StickResult.STICK_RESULT_OK)
            {
                _logger.LogErrorForReport($"StickCreate() function didn't succeed. Actual result: {result}");
            }

            return result;
        }

        private StickResult SetApiToken(string token)
        {
            var tokenSize = (nuint)System.Text.Encoding.UTF8.GetByteCount(token);
            return StickWrapper.StickSetApiToken(token, tokenSize);
        }

        private StickResult SetApiUrl(string apiUrl)
        {
            var urlSize = (nuint)System.Text.Encoding.UTF8.GetByteCount(apiUrl);
            return StickWrapper.StickSetApiUrl(apiUrl, urlSize);
        }

        private StickResult SetPdpUrl(string pdpUrl)
        {
            var urlSize = (nuint)System.Text.Encoding.UTF8.GetByteCount(pdpUrl);
            return StickWrapper.StickSetPdpUrl(pdpUrl, urlSize);
        }

        public bool IsConfigured()
        {
            return StickWrapper.StickIsConfigured();
        }

        /// <summary>
        /// Clears the flag before releasing the native instance, so the next Init creates a new
        /// one.
        /// </summary>
        public void Destroy()
        {
            _libInitialized = false;
            StickWrapper.StickDestroy();
        }

        public void Dispose()
        {
            Destroy();
        }

        /// <summary>
        /// Called from native code when it needs a new token. The token service gets a callback
        /// that passes the renewed token into the library through SetApiToken.
        /// </summary>
        private void RenewTokenCallback()
        {
            _tokenService.RenewStickAccessToken(token => SetApiToken(token));
        }

        private void LogCallback(
            ulong timestamp,
            StickLogLevel level,
            IntPtr source,
            nuint sourceSize,
            IntPtr message,
            nuint messageSize,
            IntPtr fields,
            nuint numberOfFields)
        {
            // Everything is caught so that no managed exception unwinds into the native caller.
            try
            {
                // The native timestamp is divided by 1,000,000 and then read as Unix milliseconds.
                // For example, 5,250,000,000 becomes 5,250 ms, or 5.25 s after the epoch; integer
                // division drops the rest.
                var dateTime = DateTimeOffset.FromUnixTimeMilliseconds((long)(timestamp / 1000000)).UtcDateTime;

                string sourceStr = Pointers.GetString(source, sourceSize);
                string messageStr = Pointers.GetString(message, messageSize);

                _logger.LogInformationForReport($"Stick lib log [{dateTime:yyyy-MM-dd HH:mm:ss.fff}] [{level}] {sourceStr}: {messageStr}");
                // Any extra key/value fields are logged one line each after the main message.
                if (numberOfFields.ToUInt64() > 0 && fields != IntPtr.Zero)
                {
                    var extraFields = GetFields(fields, numberOfFields);
                    foreach (var field in extraFields)
                    {
                        _logger.LogInformationForReport($" {field.Item1}: {field.Item2}");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogErrorReport(ex, "Exception occurred during parsing stick lib log callback parameters.");
            }
        }

        /// <summary>
        /// Reads numberOfFields consecutive StickLogField structs from fieldsPtr, stepping by the
        /// marshaled struct size. With a struct size of 32 bytes, entry 2 is read at fieldsPtr +
        /// 64.
        /// </summary>
        private static IList<Tuple<string, string>> GetFields(IntPtr fieldsPtr, nuint numberOfFields)
        {
            int numberOfFieldsInt = (int)numberOfFields.ToUInt64();
            IList<Tuple<string, string>> result = new List<Tuple<string, string>>(numberOfFieldsInt);

            if (numberOfFields.ToUInt64() == 0 || fieldsPtr == IntPtr.Zero)
            {
                return result;
            }

            int structSize = Marshal.SizeOf<StickLogField>();
            for (int i = 0; i < numberOfFieldsInt; ++i)
            {
                StickLogField field = Marshal.PtrToStructure<StickLogField>(IntPtr.Add(fieldsPtr, i * structSize));

                string key = Pointers.GetString(field.name, field.name_size);
                string val = Pointers.GetString(field.value, field.value_size);

                // An entry whose key or value comes back null is skipped, so the list can be
                // shorter than numberOfFields.
                if (key is not null && val is not null)
                {
                    result.Add(new Tuple<string, string>(key, val));
                }
            }

            return result;
        }
    }
}
