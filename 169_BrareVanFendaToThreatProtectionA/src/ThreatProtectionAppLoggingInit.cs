/*
 * Starts and stops the native analytics library. Init loads the DLLs, then calls native init with
 * the database path, app name and version, wrapper version and prod flag, and registers two
 * callbacks. A nonzero immediate reply is returned at once; otherwise Init waits on
 * _completionSource until the library reports through InitCallback. DeInit puts in a fresh
 * completion source before native deinit, so a later Init waits for its own callback. Any
 * exception in either path becomes WrapperCaughtException.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using BrareVan.FendaTo.ThreatProtectionApp.Enums;
using BrareVan.FendaTo.ThreatProtectionApp.Interfaces;
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.ThreatProtectionApp.Internal;
using AnalyticsResultHelper = BrareVan.FendaTo.ThreatProtectionApp.Internal.AnalyticsResultHelper;
using System.Reflection;

namespace BrareVan.FendaTo.ThreatProtectionApp
{
    public class ThreatProtectionAppLoggingInit : IThreatProtectionAppLoggingInit
    {
        /// <summary>
        /// Kept in fields so the delegates handed to native code stay reachable for as long as this
        /// instance lives. A delegate held only in a local variable could be collected while the
        /// library still calls it.
        /// </summary>
        private readonly moosethreatprotectionappcsharp.InitDelegate _initDelegate;
        private readonly moosethreatprotectionappcsharp.ErrorDelegate _errorDelegate;
        /// <summary>
        /// RunContinuationsAsynchronously keeps the rest of Init off the thread that runs
        /// InitCallback, so the native callback returns without running caller code.
        /// </summary>
        private TaskCompletionSource<uint> _completionSource = new TaskCompletionSource<uint>(TaskCreationOptions.RunContinuationsAsynchronously);
        private uint _initResult;

        public ThreatProtectionAppLoggingInit()
        {
            _initDelegate = InitCallback;
            _errorDelegate = ErrorCallback;
        }

        public async Task<ThreatProtectionAppAnalyticsResult> Init(string databaseLocation, string appVersion, string appName, bool isProd)
        {
            return await Init(databaseLocation, appVersion, appName, isProd, FendaToVersion.Version);
        }

        public async Task<ThreatProtectionAppAnalyticsResult> Init(string databaseLocation, string appVersion, string appName, bool isProd, string fendaToVersion)
        {
            LoadDlls();
            try
            {
                // The native argument order puts appName before appVersion, the reverse of this
                // method's parameters.
                uint callResult = moosethreatprotectionappcsharp.moose_threatprotectionapp_init(databaseLocation, appName, appVersion, fendaToVersion, isProd, _initDelegate, _errorDelegate);

                if (callResult != 0)
                {
                    return AnalyticsResultHelper.ParseResult(callResult);
                }

                // If the library never calls InitCallback, this await never completes.
                await _completionSource.Task;

                return AnalyticsResultHelper.ParseResult(_initResult);
            }
            catch (Exception)
            {
                return ThreatProtectionAppAnalyticsResult.WrapperCaughtException;
            }
        }

        public ThreatProtectionAppAnalyticsResult DeInit()
        {
            try
            {
                _completionSource = new TaskCompletionSource<uint>(TaskCreationOptions.RunContinuationsAsynchronously);
                return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.moose_threatprotectionapp_deinit());
            }
            catch (Exception)
            {
                return ThreatProtectionAppAnalyticsResult.WrapperCaughtException;
            }
        }

        /// <summary>
        /// Static so that AnalyticsLogger can load the libraries without an instance.
        /// </summary>
        public static void LoadDlls()
        {
            // Off Windows the stand-in class (stubs/MooseTpApp) needs no native library.
            if (!OperatingSystem.IsWindows()) return;
            DllLoader.Init(typeof(ThreatProtectionAppLoggingInit).Assembly, "moosethreatprotectionapp.dll");
            DllLoader.Init(typeof(ThreatProtectionAppLoggingInit).Assembly, "moosethreatprotectionappcsharp.dll");
        }

        private void InitCallback(uint result)
        {
            _initResult = result;
            _completionSource.TrySetResult(result);
        }

        private void ErrorCallback(uint contentType, uint userAgent, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ThreatprotectionappUTF8Marshaler))] string msg)
        {
        }
    }
}
