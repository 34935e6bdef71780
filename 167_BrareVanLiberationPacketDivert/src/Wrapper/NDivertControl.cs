/*
 * Wraps a native packet-divert driver's control API in managed methods and turns every nonzero
 * native result code into an NDivertException. Most public operations first call AcquireDriver. On
 * first use, AcquireDriver compares the bundled .sys file's version and path with the running
 * driver and reinstalls the kernel service when they differ. It then makes sure the service is
 * running and opens a driver handle, with retries. That handle lives in _driverHandle and is
 * shared by every call; starting or stopping the service and any heal failure reset it to zero, so
 * the next AcquireDriver opens a fresh one. Healing (uninstall and install) is attempted only
 * while a sys path is configured and fewer than two heal failures have accumulated.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using Microsoft.Win32;
using BrareVan.Liberation.PacketDivert.Models;
using BrareVan.Utils.Drivers;
using BrareVan.Drivers.NDivert.Exceptions;
using Vanara.PInvoke;
using static Vanara.PInvoke.AdvApi32;

namespace BrareVan.Liberation.PacketDivert.Wrapper
{
    /// <summary>
    /// The driver handle, heal-failure count and version-check flags are plain instance fields with
    /// no synchronization, so all calls on one instance read and change the same state.
    /// </summary>
    public class NDivertControl : INDivertControl
    {
        /// <summary>
        /// Used only during healing, to register or remove the kernel driver service.
        /// </summary>
        private readonly IDriverInstaller _driverInstaller;

        /// <summary>
        /// Path of the bundled driver binary. It supplies the expected version, is registered as
        /// the service image when installing, and is compared with the registry ImagePath. A null
        /// value turns healing off.
        /// </summary>
        private readonly string _driverSysPath;

        /// <summary>
        /// Counts heal attempts that threw since the last successful install. A successful install
        /// resets it to 0.
        /// </summary>
        private int _driverHealFailureCount = 0;

        /// <summary>
        /// Set in the finally of the version check, so the check runs once per instance even when
        /// that first attempt throws.
        /// </summary>
        private bool _driverVersionsChecked = false;
        /// <summary>
        /// Guards against re-entry. The version check calls AcquireVersionInfo, which calls
        /// AcquireDriver again while _driverVersionsChecked is still false; without this flag the
        /// check would recurse.
        /// </summary>
        private bool _driverCheckInProgress = false;

        public NDivertControl(
            IPacketDivertManagerConfiguration configuration,
            IDriverInstaller driverInstaller)
        {
            _driverInstaller = driverInstaller;
            _driverSysPath = configuration.DriverSysPath;
        }

        /// <summary>
        /// Healing needs a configured sys path and must not yet have hit the failure limit.
        /// </summary>
        private bool ShouldTryHealDriver => _driverSysPath != null && !DriverHealFailureLimitReached;

        /// <summary>
        /// For example, two failed installs or uninstalls give a count of 2, which reaches the
        /// limit; from then on a missing or outdated driver throws instead of being reinstalled.
        /// </summary>
        private bool DriverHealFailureLimitReached => _driverHealFailureCount >= 2;

        /// <summary> the handle to the NDivert driver instance </summary>
        private IntPtr _driverHandle = IntPtr.Zero;

        /// <inheritdoc/>
        public long[] GetAdapterLuidArray(string adapterName)
        {
            // Starts at zero so the finally block's FreeHGlobal does nothing when the method
            // returns or throws before the native call fills it.
            var dataPointer = IntPtr.Zero;
            var outputCount = 0;

            try
            {
                // A null, empty or whitespace name returns an empty array without calling the
                // driver.
                if (string.IsNullOrWhiteSpace(adapterName))
                {
                    return Array.Empty<long>();
                }

                // Works without AcquireDriver or a driver handle. The native call returns a buffer
                // pointer and the number of LUIDs it holds.
                var resultCode =
                    NDivertControlWrapper.NDivertGetInterfaceLuidFromName(adapterName, ref dataPointer, ref outputCount);

                // Throws before the copy when the call fails, so a count from a failed call is
                // never used.
                ValidateDriverResponseCode(resultCode);

                var luidArray = new long[outputCount];

                // Copies outputCount 64-bit values. For example, two matching adapters give
                // outputCount 2, and 16 bytes are read into a two-element array.
                Marshal.Copy(dataPointer, luidArray, 0, outputCount);

                return luidArray;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                // NDivertExceptions from the result-code check pass through unchanged; any other
                // failure, such as one from Marshal.Copy, is wrapped as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on AcquireDriver action", x, NDivertExceptionTypes.GeneralMessage);
            }
            finally
            {
                // Runs on every path, including the early empty-name return and failures, to
                // release the buffer the native call handed back.
                Marshal.FreeHGlobal(dataPointer);
            }
        }

        /// <inheritdoc/>
        public void AcquireDriver()
        {
            // Any non-NDivert failure in the version check, service start or handle retries is
            // wrapped below, so callers only ever see NDivertException from this method.
            try
            {
                // Skipped after the first attempt. It also returns at once when reached from
                // inside the check itself, because _driverCheckInProgress is set.
                if (!_driverVersionsChecked)
                {
                    EnsurePacketDivertDriverIsLatest();
                }

                // Passing false leaves a running service untouched, starts a stopped one, and
                // installs a missing one when healing is allowed.
                EnsurePacketDivertDriverRunning(false);

                // Reuses an open handle. StartService, StopService and heal failures zero the
                // handle, so any service restart forces the driver to be reopened here.
                if (IsNDivertInitialized())
                {
                    return;
                }

                // Tries to open the driver up to three times before the last error code is turned
                // into an exception.
                GetDriverHandleRetry(3);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on AcquireDriver action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc/>
        public void ReleaseDriver()
        {
            try
            {
                // With no handle open there is nothing to release, so repeated calls do nothing.
                if (_driverHandle == IntPtr.Zero)
                {
                    return;
                }

                // The native call receives the field by ref.
                var resultCode = NDivertControlWrapper.NDivertReleaseDriver(ref _driverHandle);

                // Cleared before the result is checked, so even a failed release leaves the field
                // zero and the next AcquireDriver opens a new handle.
                _driverHandle = IntPtr.Zero;

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on ReleaseDriver action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public void DriverStart() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertDriverStart);

        /// <inheritdoc />
        public void DriverStop() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertDriverStop);

        /// <inheritdoc />
        public void LoadConfiguration() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertLoadConfiguration);

        /// <inheritdoc />
        public void SaveConfiguration() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertSaveConfiguration);

        /// <inheritdoc />
        public void GroupReset() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertGroupReset);

        /// <inheritdoc />
        public void LocalNetworkBlockEnable() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertLocalNetworkBlockEnable);

        /// <inheritdoc />
        public void LocalNetworkBlockDisable() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertLocalNetworkBlockDisable);

        /// <inheritdoc />
        public void BeginTransaction() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertGroupBeginTransaction);

        /// <inheritdoc />
        public void AbortTransaction() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertGroupAbortTransaction);

        /// <inheritdoc />
        public void CommitTransaction() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertGroupCommitTransaction);

        /// <inheritdoc />
        public void DisableInternetKillSwitch() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertKillswitchDisable);

        /// <inheritdoc />
        public void EnableInternetKillSwitch(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections)
        {
            // Stays null until marshalling runs, so the finally frees nothing when AcquireDriver
            // throws first.
            IntPtr[] bstrWhitelistedPaths = null;

            try
            {
                AcquireDriver();

                // One BSTR per whitelisted path. The count passed below is whitelistedApps.Length,
                // which equals this array's length.
                bstrWhitelistedPaths = whitelistedApps.Select(x => Marshal.StringToBSTR(x)).ToArray();

                // Each array goes out with its own element count as a UIntPtr; the driver sees
                // only the handle, these arrays and the incoming-connection flag.
                var resultCode = NDivertControlWrapper.NDivertKillswitchEnable(
                    _driverHandle,
                    adapterLuids,
                    (UIntPtr)adapterLuids.Length,
                    bstrWhitelistedPaths,
                    (UIntPtr)whitelistedApps.Length,
                    whitelistedIps,
                    (UIntPtr)whitelistedIps.Length,
                    allowIncomingConnections);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on EnableInternetKillSwitch", x, NDivertExceptionTypes.GeneralMessage);
            }
            finally
            {
                // Frees every BSTR whether the native call succeeded, returned an error code or
                // threw.
                if (bstrWhitelistedPaths is not null)
                {
                    foreach (var bstrWhitelistedPath in bstrWhitelistedPaths)
                    {
                        Marshal.FreeBSTR(bstrWhitelistedPath);
                    }
                }
            }
        }

        /// <inheritdoc />
        public void EnableLeakBlock(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections)
        {
            // Null until marshalling, so the finally skips freeing when the driver could not be
            // acquired.
            IntPtr[] bstrWhitelistedPaths = null;

            try
            {
                AcquireDriver();

                // Same path marshalling as the kill switch: one BSTR per app, with the count taken
                // from the input array.
                bstrWhitelistedPaths = whitelistedApps.Select(x => Marshal.StringToBSTR(x)).ToArray();

                var resultCode = NDivertControlWrapper.NDivertLeakBlockEnable(
                    _driverHandle,
                    adapterLuids,
                    (UIntPtr)adapterLuids.Length,
                    bstrWhitelistedPaths,
                    (UIntPtr)whitelistedApps.Length,
                    whitelistedIps,
                    (UIntPtr)whitelistedIps.Length,
                    allowIncomingConnections);

                // A nonzero code throws here, and the finally still frees the BSTRs.
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on EnableLeakBlock", x, NDivertExceptionTypes.GeneralMessage);
            }
            finally
            {
                // Releases the path strings on every exit once they were allocated.
                if (bstrWhitelistedPaths is not null)
                {
                    foreach (var bstrWhitelistedPath in bstrWhitelistedPaths)
                    {
                        Marshal.FreeBSTR(bstrWhitelistedPath);
                    }
                }
            }
        }

        /// <inheritdoc />
        public void DisableLeakBlock() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertLeaksBlockDisable);

        /// <inheritdoc />
        public bool IsLeakBlockEnabled()
        {
            // Sits outside the try, but AcquireDriver already wraps its own failures as
            // NDivertException, so callers get the same exception type either way.
            AcquireDriver();

            try
            {
                bool isLeakBlockEnabled = false;
                // The flag starts false and is written by the driver through the ref; it is
                // returned only when the result code is 0.
                var resultCode = NDivertControlWrapper.NDivertIsLeaksBlockEnabled(_driverHandle, ref isLeakBlockEnabled);

                ValidateDriverResponseCode(resultCode);

                return isLeakBlockEnabled;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsLeakBlockEnabled", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public void EnableTemporaryLeakBlock(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections)
        {
            // Null means no BSTRs have been allocated yet, which the finally checks.
            IntPtr[] bstrWhitelistedPaths = null;

            try
            {
                AcquireDriver();

                // Converts whitelisted paths exactly as in EnableLeakBlock.
                bstrWhitelistedPaths = whitelistedApps.Select(x => Marshal.StringToBSTR(x)).ToArray();

                var resultCode = NDivertControlWrapper.TemporaryLeakBlockEnable(
                    _driverHandle,
                    adapterLuids,
                    (UIntPtr)adapterLuids.Length,
                    bstrWhitelistedPaths,
                    (UIntPtr)whitelistedApps.Length,
                    whitelistedIps,
                    (UIntPtr)whitelistedIps.Length,
                    allowIncomingConnections);

                // On failure the exception leaves through the finally, which still frees the path
                // strings.
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on TemporaryLeakBlockEnable", x, NDivertExceptionTypes.GeneralMessage);
            }
            finally
            {
                // Frees each allocated path string regardless of the outcome.
                if (bstrWhitelistedPaths is not null)
                {
                    foreach (var bstrWhitelistedPath in bstrWhitelistedPaths)
                    {
                        Marshal.FreeBSTR(bstrWhitelistedPath);
                    }
                }
            }
        }

        /// <inheritdoc />
        public void DisableTemporaryLeakBlock() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.TemporaryLeakBlockDisable);

        /// <inheritdoc />
        public bool IsTemporaryLeakBlockEnabled()
        {
            // Opens or heals the driver before the state query; its failures are already
            // NDivertExceptions.
            AcquireDriver();

            try
            {
                bool isEnabled = false;
                // The driver writes the state into isEnabled; the value is used only after the
                // result code checks out.
                var resultCode = NDivertControlWrapper.IsTemporaryLeakBlockEnabled(_driverHandle, ref isEnabled);

                ValidateDriverResponseCode(resultCode);

                return isEnabled;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsTemporaryLeakBlockEnabled", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc/>
        public void MeshnetLayersEnable(long[] adapterLuids, uint[] whitelistedIps)
        {
            // Unlike the whitelist-based methods, no strings are marshalled here; both arrays are
            // passed directly with their lengths.
            try
            {
                AcquireDriver();

                // Adapter LUIDs and whitelisted IPv4-sized values are sent with separate counts
                // taken from each array.
                var resultCode = NDivertControlWrapper.NDivertMeshnetLayersEnable(
                    _driverHandle,
                    adapterLuids,
                    (UIntPtr)adapterLuids.Length,
                    whitelistedIps,
                    (UIntPtr)whitelistedIps.Length);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on MeshnetLayersEnable", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc/>
        public void MeshnetLayersDisable()
        {
            try
            {
                // Acquires the driver before disabling, so calling this on a stopped service first
                // starts it.
                AcquireDriver();

                var resultCode = NDivertControlWrapper.NDivertMeshnetLayersDisable(_driverHandle);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on MeshnetLayersDisable", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc/>
        public bool IsMeshnetLayersEnabled()
        {
            try
            {
                // Here AcquireDriver sits inside the try; since it only throws NDivertException,
                // the catch filter lets those pass through unchanged.
                AcquireDriver();

                var isMeshnetLayersEnabled = false;
                var resultCode = NDivertControlWrapper.NDivertIsMeshnetLayersEnabled(
                    _driverHandle, ref isMeshnetLayersEnabled);

                ValidateDriverResponseCode(resultCode);

                return isMeshnetLayersEnabled;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsMeshnetLayersEnabled", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc/>
        public void ThreatProtectionFirewallWhitelistRuleEnable(string pathToExecutable)
        {
            try
            {
                AcquireDriver();

                // The path string is passed as is; how it is converted is set by the wrapper's
                // declaration, not here.
                var resultCode = NDivertControlWrapper.NDivertThreatProtectionLayersEnable(_driverHandle, pathToExecutable);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on ThreatProtectionFirewallWhitelistRuleEnable", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc/>
        public void ThreatProtectionFirewallWhitelistRuleDisable()
        {
            try
            {
                AcquireDriver();

                // Takes only the handle; no argument selects which rule is removed.
                var resultCode = NDivertControlWrapper.NDivertThreatProtectionLayersDisable(_driverHandle);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on ThreatProtectionLayersDisable", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc/>
        public bool IsThreatProtectionFirewallWhitelistRuleEnabled()
        {
            try
            {
                AcquireDriver();

                bool isEnabled = false;
                // The driver fills isEnabled through the ref, and a nonzero result code throws
                // before it is returned.
                var resultCode = NDivertControlWrapper.NDivertIsThreatProtectionLayersEnabled(
                    _driverHandle, ref isEnabled);

                ValidateDriverResponseCode(resultCode);

                return isEnabled;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsThreatProtectionLayersEnabled", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public bool IsInternetKillswitchEnabled()
        {
            // Ensures the driver and handle exist before the query.
            AcquireDriver();

            try
            {
                bool isInternetKillSwitchEnabled = false;
                // The driver reports the kill switch state through the ref argument.
                var resultCode = NDivertControlWrapper.NDivertIsKillswitchEnabled(_driverHandle, ref isInternetKillSwitchEnabled);

                ValidateDriverResponseCode(resultCode);

                return isInternetKillSwitchEnabled;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsInternetKillSwitchEnabled", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc/>
        public void SplitEnable(
            ref NDivertBindAddress splitAddress,
            ref NDivertBindAddress defaultAddress,
            bool splitForApps,
            NDivertPathArgs[] splitApps,
            NDivertPathArgs[] whitelistedApps)
        {
            try
            {
                // Also makes sure the handle used by IsSplitEnabled and SplitDisable below is
                // open.
                AcquireDriver();

                // An active split configuration is disabled first, so the enable call below always
                // starts from a disabled state.
                if (IsSplitEnabled())
                {
                    SplitDisable();
                }

                // Each app becomes two BSTRs, so the arrays hold twice as many entries as the
                // counts passed below. For example, 3 split apps give 6 pointers with a count of
                // 3.
                var marshalledSplitApps = MarshalSplitApps(splitApps);
                var marshalledWhitelistedApps = MarshalSplitApps(whitelistedApps);

                // Both addresses go by ref, and the app counts come from the NDivertPathArgs
                // arrays, not from the marshalled arrays.
                var resultCode = NDivertControlWrapper.NDivertSplitEnable(
                    _driverHandle,
                    ref splitAddress,
                    ref defaultAddress,
                    splitForApps,
                    marshalledSplitApps,
                    (UIntPtr)splitApps.Length,
                    marshalledWhitelistedApps,
                    (UIntPtr)whitelistedApps.Length);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on SplitEnable", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Flattens the apps into alternating entries [path0, cmd0, path1, cmd1, ...] and converts
        /// each one to a BSTR; an empty input gives an empty array.
        /// </summary>
        private IntPtr[] MarshalSplitApps(NDivertPathArgs[] splitApps)
        {
            var strings = new System.Collections.Generic.List<string>();
            foreach (var app in splitApps)
            {
                strings.Add(app.Path);
                strings.Add(app.Cmd);
            }

            return strings.Select(x => Marshal.StringToBSTR(x)).ToArray();
        }

        /// <inheritdoc/>
        public void SplitDisable()
        {
            try
            {
                // Returns early when split is not active. IsSplitEnabled already acquires the
                // driver, so the AcquireDriver call below normally just finds the handle open.
                if (!IsSplitEnabled())
                {
                    return;
                }

                AcquireDriver();

                // Issued only after the state query reported split as enabled.
                var resultCode = NDivertControlWrapper.NDivertSplitDisable(_driverHandle);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on SplitDisable", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc/>
        public bool IsSplitEnabled()
        {
            // Acquires the driver before the query; SplitEnable and SplitDisable both depend on
            // this method to open the handle.
            AcquireDriver();

            try
            {
                bool isEnabled = false;
                // The driver writes the split state into isEnabled through the ref.
                var resultCode = NDivertControlWrapper.NDivertIsSplitEnabled(_driverHandle, ref isEnabled);

                ValidateDriverResponseCode(resultCode);

                return isEnabled;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsSplitEnabled", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public bool IsLocalNetworkBlockEnabled()
        {
            // Ensures the handle is open before asking for the local network block state.
            AcquireDriver();

            try
            {
                bool isEnabled = false;
                // The state is written by the driver and returned only when the result code is 0.
                var resultCode = NDivertControlWrapper.NDivertIsLocalNetworkBlockEnabled(_driverHandle, ref isEnabled);

                ValidateDriverResponseCode(resultCode);

                return isEnabled;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsLocalNetworkBlockEnabled", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc/>
        public NDivertVersionInfo AcquireVersionInfo()
        {
            // Becomes true only after the driver filled the struct successfully, so the finally
            // releases it only in that case.
            bool versionInfoAcquired = false;

            var versionInfo = new NDivertVersionInfoStruct();

            try
            {
                // When called during the version check, this nested AcquireDriver skips the check
                // (the in-progress flag is set) and just starts the service and opens the handle.
                AcquireDriver();

                versionInfo = new NDivertVersionInfoStruct();
                var resultCode = NDivertControlWrapper.NDivertAcquireVersionInfo(_driverHandle, ref versionInfo);

                ValidateDriverResponseCode(resultCode);

                versionInfoAcquired = true;

                // The ABI version has two parts. For example, AbiMajor 1 and AbiMinor 4 give 1.4.
                var abiVersion = new Version((int)versionInfo.AbiMajor, (int)versionInfo.AbiMinor);
                // The system version has three parts so it can be compared with the bundled file
                // version. The checked cast throws OverflowException when SysBuild exceeds
                // int.MaxValue (for example 3000000000), and the catch below wraps that exception.
                var sysVersion = new Version((int)versionInfo.SysMajor, (int)versionInfo.SysMinor, checked((int)versionInfo.SysBuild));

                // Build time, commit and branch are read out of the struct before the finally
                // hands it back to the driver.
                var result = new NDivertVersionInfo(
                    abiVersion,
                    sysVersion,
                    versionInfo.GetBuildTime(),
                    versionInfo.GetGitCommit(),
                    versionInfo.GetGitBranch());

                return result;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on AcquireVersionInfo", x, NDivertExceptionTypes.GeneralMessage);
            }
            finally
            {
                // Runs after the result is built or after a failure. If the release itself throws,
                // its NDivertException replaces any exception already in flight.
                if (versionInfoAcquired)
                {
                    ReleaseVersionInfo(ref versionInfo);
                }
            }
        }

        /// <summary>
        /// Returns a filled version struct to the driver. The handle is normally already open, so
        /// the AcquireDriver call inside just reuses it.
        /// </summary>
        private void ReleaseVersionInfo(ref NDivertVersionInfoStruct version)
        {
            try
            {
                AcquireDriver();

                var resultCode = NDivertControlWrapper.NDivertReleaseVersionInfo(_driverHandle, ref version);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on ReleaseVersionInfo", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public Guid GroupCreate()
        {
            try
            {
                AcquireDriver();

                // The group id is generated here and passed to the driver; it is returned only
                // after the driver accepts it.
                var groupHandleId = Guid.NewGuid();

                var resultCode = NDivertControlWrapper.NDivertGroupCreate(_driverHandle, groupHandleId);

                ValidateDriverResponseCode(resultCode);

                return groupHandleId;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupCreate action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public void GroupDestroy(Guid groupToDeleteId)
        {
            try
            {
                AcquireDriver();

                // Destroys the group with the given id; a nonzero result, for example for an
                // unknown id, throws.
                var resultCode = NDivertControlWrapper.NDivertGroupDestroy(_driverHandle, groupToDeleteId);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupDestroy action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc/>
        public Guid GroupGetDefaultHandle()
        {
            try
            {
                AcquireDriver();

                // Starts as the all-zero GUID and is overwritten by the driver through the ref.
                var groupHandleId = new Guid();
                var resultCode = NDivertControlWrapper.NDivertGroupGetDefaultHandle(_driverHandle, ref groupHandleId);

                ValidateDriverResponseCode(resultCode);

                return groupHandleId;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupGetDefaultHandle action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public void GroupAddExecutable(
            Guid groupHandleId,
            string pathToExecutable)
        {
            try
            {
                AcquireDriver();

                // The path is converted to an unmanaged string with StringToHGlobalAuto, which
                // gives a Unicode string on Windows.
                var resultCode = NDivertControlWrapper.NDivertGroupAddExecutable(
                    _driverHandle,
                    groupHandleId,
                    Marshal.StringToHGlobalAuto(pathToExecutable));

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupAddExecutable action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc/>
        public void GroupAddExecutableWithCommandline(
            Guid groupHandleId,
            string pathToExecutable,
            string commandLine)
        {
            try
            {
                AcquireDriver();

                // The path and the command line are each converted to their own unmanaged string
                // before the call.
                var resultCode = NDivertControlWrapper.NDivertGroupAddExecutableCommandLine(
                    _driverHandle,
                    groupHandleId,
                    Marshal.StringToHGlobalAuto(pathToExecutable),
                    Marshal.StringToHGlobalAuto(commandLine));

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupAddExecutableWithCommandline action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public void GroupDelExecutable(Guid groupHandleId, string pathToExecutable)
        {
            try
            {
                AcquireDriver();

                // Removal is matched on the group id and a path converted the same way as when it
                // was added.
                var resultCode = NDivertControlWrapper.NDivertGroupDelExecutable(
                    _driverHandle,
                    groupHandleId,
                    Marshal.StringToHGlobalAuto(pathToExecutable));

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupDelExecutable action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public NDivertGroupHandleList GroupAcquireGroupList()
        {
            try
            {
                AcquireDriver();

                // Starts as a default struct that the driver fills through the ref.
                var groupHandleList = new NDivertGroupHandleList();

                var resultCode = NDivertControlWrapper.NDivertGroupAcquireGroupList(_driverHandle, ref groupHandleList);

                ValidateDriverResponseCode(resultCode);

                return groupHandleList;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on NDivertGroupAcquireGroupList action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public void ReleaseGroupList(NDivertGroupHandleList groupHandleList)
        {
            try
            {
                AcquireDriver();

                // Passes the list struct back to the driver's release call by value.
                var resultCode = NDivertControlWrapper.NDivertGroupReleaseGroupList(_driverHandle, groupHandleList);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on ReleaseGroupList action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public NDivertGroupRule GroupGetRule(Guid groupHandleId)
        {
            try
            {
                AcquireDriver();

                // A fresh rule is filled by the driver through the ref and returned when the code
                // is 0.
                var groupRule = new NDivertGroupRule();
                var resultCode = NDivertControlWrapper.NDivertGroupGetRule(_driverHandle, groupHandleId, ref groupRule);

                ValidateDriverResponseCode(resultCode);

                return groupRule;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupGetRule action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public void GroupSetRule(Guid groupHandleId, NDivertGroupRule groupRule)
        {
            try
            {
                AcquireDriver();

                // groupRule is a by-value parameter, so passing it by ref here affects only this
                // method's copy, never the caller's value.
                var resultCode = NDivertControlWrapper.NDivertGroupSetRule(_driverHandle, groupHandleId, ref groupRule);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupGetRule action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public NDivertGroupRule GetRule(Guid groupHandleId, NDivertGroupRule groupRule)
        {
            try
            {
                AcquireDriver();

                var groupRulePlaceHolder = new NDivertGroupRule();
                var resultCode = NDivertControlWrapper.NDivertGroupGetRule(_driverHandle, groupHandleId, ref groupRulePlaceHolder);

                ValidateDriverResponseCode(resultCode);

                return groupRulePlaceHolder;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupGetRule action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public void GroupSetWeight(Guid groupHandleId, byte weight)
        {
            try
            {
                AcquireDriver();

                // The weight is a byte, so it is limited to 0 to 255.
                var resultCode = NDivertControlWrapper.NDivertGroupSetWeight(_driverHandle, groupHandleId, weight);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupSetWeight action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public byte GroupGetWeight(Guid groupHandleId)
        {
            try
            {
                AcquireDriver();

                byte weight = 0;

                var resultCode = NDivertControlWrapper.NDivertGroupSetWeight(_driverHandle, groupHandleId, weight);

                ValidateDriverResponseCode(resultCode);

                return weight;
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupSetWeight action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <inheritdoc />
        public void SublayerSetWeight(short weight)
        {
            try
            {
                AcquireDriver();

                // Passes a signed 16-bit weight straight through to the driver.
                var resultCode = NDivertControlWrapper.NDivertSetSublayerWeight(_driverHandle, weight);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on SublayerSetWeight action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Reports only whether a handle value is stored; it does not query the driver or the
        /// service.
        /// </summary>
        public bool IsNDivertInitialized()
        {
            return _driverHandle != IntPtr.Zero;
        }

        /// <summary>
        /// Pass true to restart a running service, which also clears the handle. A missing service
        /// is installed only while healing is allowed; otherwise NDivertServiceNotInstalled is
        /// thrown.
        /// </summary>
        public void EnsurePacketDivertDriverRunning(bool forceRestartService)
        {
            var service = GetNDivertServiceController();
            if (service != null)
            {
                StartService(service, forceRestartService);
            }
            else
            {
                // No service means any stored handle is stale, so it is dropped before healing or
                // throwing.
                _driverHandle = IntPtr.Zero;

                if (!ShouldTryHealDriver)
                {
                    throw new NDivertException("NDivert driver service not installed", null, NDivertExceptionTypes.NDivertServiceNotInstalled);
                }

                // Looks the controller up again after installing. If it is still missing,
                // StartService reports the null controller as NDivertServiceNotRunning.
                TryInstallPacketDivertDriver();
                StartService(GetNDivertServiceController(), forceRestartService);
            }
        }

        /// <summary>
        /// Brings the installed driver in line with the bundled file: when the versions or image
        /// paths differ, it releases the handle, stops, uninstalls, reinstalls and restarts the
        /// service in that order. It throws when healing is not allowed.
        /// </summary>
        private void EnsurePacketDivertDriverIsLatest()
        {
            try
            {
                // Stops the nested AcquireDriver, reached through AcquireVersionInfo, from
                // starting a second check.
                if (_driverCheckInProgress)
                {
                    return;
                }

                _driverCheckInProgress = true;
                var bundledVersion = GetBundledDriverVersion();
                // Null when the driver cannot report a version, for example when it is not
                // installed. Null never equals the bundled version, so that case takes the
                // reinstall path.
                var runningVersion = GetRunningDriverVersion();

                // Both parts must hold. For example, bundled 2.1.5 and running 2.1.5 with an
                // ImagePath pointing at another file still triggers a reinstall.
                if (bundledVersion == runningVersion && IsRunningNewestInstance())
                {
                    return;
                }

                // With no sys path or two heal failures recorded, the mismatch is reported with
                // both versions instead of being repaired.
                if (!ShouldTryHealDriver)
                {
                    var versions = $"Running version: {runningVersion}. Bundled version: {bundledVersion}";
                    throw new NDivertException("Driver version outdated, but driver healing backed off. " + versions, null, NDivertExceptionTypes.GeneralMessage);
                }

                // The handle is released through the driver before the service stops; StopService
                // on its own would only zero the field without the native release.
                ReleaseDriver();
                StopService(GetNDivertServiceController());
                TryUninstallPacketDivertDriver();
                TryInstallPacketDivertDriver();
                StartService(GetNDivertServiceController(), false);
            }
            finally
            {
                // Runs even when healing throws, so later AcquireDriver calls on this instance do
                // not repeat the check, and the in-progress flag never stays set.
                _driverVersionsChecked = true;
                _driverCheckInProgress = false;
            }
        }

        /// <summary>
        /// Reads the service's registry ImagePath and strips the "\??\" NT path prefix. For example
        /// "\??\C:\x\d.sys" becomes "C:\x\d.sys", which is then compared case-insensitively with
        /// _driverSysPath. A missing key or value returns false.
        /// </summary>
        private bool IsRunningNewestInstance()
        {
            using (var serviceKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\NDivert"))
            {
                var imagePath = (serviceKey?.GetValue("ImagePath") as string)?.Replace(@"\??\", string.Empty);
                if (imagePath == null)
                {
                    return false;
                }

                return string.Equals(imagePath, _driverSysPath, StringComparison.OrdinalIgnoreCase);
            }
        }

        private Version GetBundledDriverVersion()
        {
            var driverFileInfo = FileVersionInfo.GetVersionInfo(_driverSysPath);
            return new Version(driverFileInfo.FileMajorPart, driverFileInfo.FileMinorPart, driverFileInfo.FilePrivatePart);
        }

        /// <summary>
        /// Any failure while querying the driver, including a service that is not installed, yields
        /// null instead of an exception.
        /// </summary>
        private Version GetRunningDriverVersion()
        {
            try
            {
                var versionInfo = AcquireVersionInfo();
                return versionInfo.SysVersion;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Leaves a running service alone unless a restart is forced; otherwise it waits for
        /// Stopped, starts the service and waits for Running. Every failure, including timeouts, is
        /// rethrown as NDivertServiceNotRunning.
        /// </summary>
        private void StartService(ServiceController service, bool forceRestartService)
        {
            try
            {
                // A forced restart stops the service and then falls through to the start sequence
                // below.
                if (service.Status == ServiceControllerStatus.Running)
                {
                    if (forceRestartService)
                    {
                        StopService(service);
                    }
                    else
                    {
                        return;
                    }
                }

                // A new driver instance needs a new handle, so the old one is dropped before
                // starting.
                _driverHandle = IntPtr.Zero;

                // Waiting for Stopped first lets a service that is still stopping finish before
                // Start is called. Each wait is limited by the shared transition timeout.
                service.WaitForStatus(ServiceControllerStatus.Stopped, Consts.ServiceStateTransitionTimeout);
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, Consts.ServiceStateTransitionTimeout);
            }
            catch (NullReferenceException nullReferenceException)
            {
                // A null controller fails at the first Status read, which is reported with its own
                // message.
                throw new NDivertException("Failed to start NDivert driver. ServiceController handle is null.", nullReferenceException, NDivertExceptionTypes.NDivertServiceNotRunning);
            }
            catch (Exception exception)
            {
                throw new NDivertException($"Failed to start NDivert driver; current service status: {service?.Status}", exception, NDivertExceptionTypes.NDivertServiceNotRunning);
            }
        }

        /// <summary>
        /// Does nothing for a null or already stopped service. Otherwise it zeroes the handle,
        /// stops the service and waits for Stopped, wrapping any failure as GeneralMessage.
        /// </summary>
        private void StopService(ServiceController service)
        {
            try
            {
                if (service == null || service.Status is ServiceControllerStatus.Stopped)
                {
                    return;
                }

                _driverHandle = IntPtr.Zero;

                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, Consts.ServiceStateTransitionTimeout);
            }
            catch (Exception x)
            {
                throw new NDivertException($"Stopping NDivert service failed; current service status: {service?.Status}", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        private void TryInstallPacketDivertDriver()
        {
            try
            {
                // The service name and display name match the two strings
                // GetNDivertServiceController searches for. The service is registered as an
                // auto-start kernel driver whose binary is _driverSysPath.
                var config = new DriverServiceConfig(
                    "NDivert",
                    "LorbeRel Divert Driver",
                    983551u,
                    ServiceTypes.SERVICE_KERNEL_DRIVER,
                    ServiceStartType.SERVICE_AUTO_START,
                    ServiceErrorControlType.SERVICE_ERROR_NORMAL,
                    _driverSysPath,
                    "NDIS",
                    Consts.DriverDependencies);
                _driverInstaller.Install(config);
                // Only a successful install clears the failure count, which lets healing run again
                // after earlier failures.
                _driverHealFailureCount = 0;
            }
            catch (Exception e)
            {
                // Win32Error.FromException puts the error code carried by the failure into the
                // message; ThrowDriverHealFailure then counts the failure and throws.
                ThrowDriverHealFailure(e, $"NDivert driver service not installed: {Win32Error.FromException(e)}", NDivertExceptionTypes.NDivertServiceNotInstalled);
            }
        }

        private void TryUninstallPacketDivertDriver()
        {
            try
            {
                // Removes the service by its service name.
                _driverInstaller.Uninstall("NDivert");
            }
            catch (Exception e)
            {
                ThrowDriverHealFailure(e, $"NDivert driver service uninstall failed: {Win32Error.FromException(e)}", NDivertExceptionTypes.NDivertServiceNotUninstalled);
            }
        }

        /// <summary>
        /// Always throws. Each call adds one heal failure, so two of them (for example a failed
        /// uninstall and a failed install) make ShouldTryHealDriver false.
        /// </summary>
        private void ThrowDriverHealFailure(Exception e, string msg, NDivertExceptionTypes eType)
        {
            _driverHealFailureCount++;
            _driverHandle = IntPtr.Zero;
            throw new NDivertException(msg, e, eType);
        }

        /// <summary>
        /// Stops a running service and waits for Stopped, or throws NDivertServiceNotInstalled when
        /// none is found. Unlike StopService, it leaves _driverHandle unchanged.
        /// </summary>
        public void StopPacketDivertDriver()
        {
            var service = GetNDivertServiceController();

            if (service != null)
            {
                try
                {
                    if (service.Status == ServiceControllerStatus.Running)
                    {
                        service.Stop();
                        service.WaitForStatus(ServiceControllerStatus.Stopped, Consts.ServiceStateTransitionTimeout);
                    }
                }
                catch (Exception x)
                {
                    throw new NDivertException($"Failed to stop NDivert driver service; current service status: {service.Status}", x, NDivertExceptionTypes.GeneralMessage);
                }
            }
            else
            {
                throw new NDivertException("NDivert driver service not installed", null, NDivertExceptionTypes.NDivertServiceNotInstalled);
            }
        }

        /// <summary>
        /// Used by the one-line operations: the driver is acquired first, and the delegate then
        /// receives the current handle.
        /// </summary>
        private void ExecuteActionAndInitializeDriver(Func<IntPtr, int> actionToExecute)
        {
            AcquireDriver();
            ExecuteAction(actionToExecute);
        }

        private void ExecuteAction(Func<IntPtr, int> actionToExecute)
        {
            try
            {
                // The delegate's return value is treated as a driver result code, where 0 means
                // success.
                var resultCode = actionToExecute(_driverHandle);

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception x) when (x is not NDivertException)
            {
                // Includes the delegate's MethodInfo text in the message, so the failing native
                // entry point can be identified.
                throw new NDivertException($"Unhandled driver exception on {actionToExecute.Method} action", x, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Acquire an error message from an errorCode returned from driver APIs.
        /// </summary>
        private string AcquireError(int errorCode)
        {
            // Stays zero unless the driver returns a message, so the finally releases only a
            // pointer the driver actually handed out.
            var errorMessagePtr = IntPtr.Zero;

            try
            {
                errorMessagePtr = NDivertControlWrapper.NDivertAcquireError(errorCode);

                // A zero pointer gets a fallback text instead of being read.
                if (errorMessagePtr == IntPtr.Zero)
                {
                    return $"NDivertAcquireError returned zero response. ErrorCode: {errorCode}";
                }

                // The message is read as an ANSI, null-terminated string.
                return Marshal.PtrToStringAnsi(errorMessagePtr);
            }
            catch (Exception x)
            {
                // Failures are returned as text instead of thrown, so asking for an error message
                // never raises an exception itself.
                return $"Failed to Acquire error message. ErrorCode: {errorCode} Message: {x.Message}";
            }
            finally
            {
                if (errorMessagePtr != IntPtr.Zero)
                {
                    NDivertControlWrapper.NDivertReleaseError(errorMessagePtr);
                }
            }
        }

        /// <summary>
        /// 0 is the only success value; any other code is carried in the exception as
        /// GeneralMessage.
        /// </summary>
        private void ValidateDriverResponseCode(int resultCode)
        {
            if (resultCode != 0)
            {
                throw new NDivertException(resultCode, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Each failed attempt is followed by ReleaseDriver, and only the last code is checked. For
        /// example, failing once and then returning 0 succeeds, while three failures with code 7
        /// throw with 7. With maxRetries 0, errorCode stays 0 and nothing is thrown.
        /// </summary>
        private void GetDriverHandleRetry(int maxRetries)
        {
            int errorCode = 0;

            for (int retry = 0; retry < maxRetries; retry++)
            {
                errorCode = NDivertControlWrapper.NDivertAcquireDriver(ref _driverHandle);
                if (errorCode == 0)
                {
                    break;
                }

                // When the handle is already zero, ReleaseDriver returns without a native call. If
                // the native release fails, its NDivertException ends the retry loop early.
                ReleaseDriver(); // Even if it fails make sure handler is set to zero
            }

            ValidateDriverResponseCode(errorCode);
        }

        /// <summary>
        /// Scans the device (driver) services by service name first and then by display name,
        /// enumerating them again for the second scan. Returns null when neither matches.
        /// </summary>
        private ServiceController GetNDivertServiceController()
        {
            return ServiceController.GetDevices().FirstOrDefault(IsServiceNameNDiverts) ?? ServiceController.GetDevices().FirstOrDefault(IsServiceDisplayNameNDiverts);
        }

        private bool IsServiceNameNDiverts(ServiceController service)
        {
            // Matching ignores case under the current culture.
            return service.ServiceName.Equals("NDivert", StringComparison.CurrentCultureIgnoreCase);
        }

        private bool IsServiceDisplayNameNDiverts(ServiceController service)
        {
            return service.DisplayName.Equals("LorbeRel Divert Driver", StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
