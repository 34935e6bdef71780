/*
 * Exposes Meshnet peer device lookups and per-device permission changes through one service,
 * returning empty results or a failure status instead of throwing. Both lookups go through
 * Devices, which reads the device repository and falls back to an empty array on error. Most
 * permission changes follow the same order: write the setting to the repository, validate the
 * response, publish a MeshnetPeersUpdated event for the device, then ask the Meshnet manager to
 * reapply peer or routing permissions and validate that too. Any exception in that chain is
 * wrapped and logged by ReportToCrash, and the caller gets MeshnetReturnStatus.Failure.
 */
using BrareVan.LorbeRel.Meshnet.App.Validations;
using System;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using LorbeRel.Shared;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet
{
#nullable enable
    /// <summary>
    /// Implements the contracts' IMeshnetServiceDevices using primary-constructor dependencies,
    /// which are copied into the readonly fields below.
    /// </summary>
    internal class MeshnetServiceDevices(
        IMeshnetDeviceRepository meshnetDeviceRepository,
        IMeshnetManager meshnetManager,
        IEventFacade eventFacade,
        IMeshnetServiceRefresher meshnetRefresher,
        ILogger<MeshnetServiceDevices> logger,
        IDeveloperAnalytics developerAnalytics) : LorbeRel.Meshnet.Contracts.Interfaces.IMeshnetServiceDevices
    {
        /// <summary>
        /// The injected generic logger is stored as the non-generic ILogger; only ReportToCrash
        /// writes to it.
        /// </summary>
        private readonly ILogger _log = logger;
        private readonly IMeshnetDeviceRepository _meshnetDeviceRepository = meshnetDeviceRepository;
        private readonly IEventFacade _eventFacade = eventFacade;
        private readonly IMeshnetManager _meshnetManager = meshnetManager;
        private readonly IMeshnetServiceRefresher _meshnetRefresher = meshnetRefresher;
        private readonly IDeveloperAnalytics _developerAnalytics = developerAnalytics;

        public async Task<MeshnetDevice[]> Devices()
        {
            try
            {
                // Any exception from the repository read or the array conversion is caught below,
                // so callers never see a throw from here.
                var devices = await _meshnetDeviceRepository.GetDevices(false);
                return devices.SafeToArray();
            }
            catch (Exception e)
            {
                ReportToCrash(MeshnetExceptionType.GetDevicesFailed, "Failed to get Meshnet devices", e);
                // Returning an empty array rather than null lets GetDeviceByIp and
                // GetDeviceByHostName run FirstOrDefault unchanged, so to them a failed read looks
                // the same as no match.
                return [];
            }
        }

        public async Task<MeshnetDevice?> GetDeviceByIp(string ip)
        {
            var devices = await Devices();
            return devices.FirstOrDefault(x => x.DeviceIp.Equals(ip));
        }

        public async Task<MeshnetDevice?> GetDeviceByHostName(string hostName)
        {
            var devices = await Devices();
            // Same exact, case-sensitive comparison against MagicDns, so a host name that differs
            // only in letter case returns null.
            return devices.FirstOrDefault(x => x.MagicDns.Equals(hostName));
        }

        public async Task<MeshnetReturnStatus> PermissionIncomingConnection(MeshnetDevice meshnetDevice, bool allowIncomingConnection)
        {
            // The message and exception type are chosen up front so the validation calls and the
            // catch block report the same wording; for example, allowIncomingConnection false
            // gives "Failed to block incoming connection".
            string statusError = allowIncomingConnection ? "Failed to allow incoming connection" : "Failed to block incoming connection";
            var exceptionType = allowIncomingConnection ? MeshnetExceptionType.FailedToAllowReceiveFiles : MeshnetExceptionType.FailedToBlockReceiveFiles;
            try
            {
                var response = await _meshnetDeviceRepository.PermissionIncomingConnection(meshnetDevice.Identifier, allowIncomingConnection);
                // The result of this validation is not kept; the method's return value comes only
                // from validating the reapply call below.
                MeshnetValidatedExecution.ExecuteWithValidate(response, exceptionType, $"{statusError}.");
                // The event is published before permissions are reapplied, so listeners see the
                // updated peer even if the reapply step then fails.
                await _eventFacade.Publish(new MeshnetPeersUpdated(meshnetDevice));
                // Peer rules are reapplied after the change, and this validation uses
                // FailedToApplyFirewallRules rather than the incoming-connection type chosen
                // above.
                return MeshnetValidatedExecution.ExecuteWithValidate(await _meshnetManager.ReapplyPeersPermissions(), MeshnetExceptionType.FailedToApplyFirewallRules, $"{statusError}.");
            }
            catch (Exception e)
            {
                ReportToCrash(exceptionType, statusError, e);
                return MeshnetReturnStatus.Failure;
            }
        }

        public async Task<MeshnetReturnStatus> PermissionTrafficRouting(MeshnetDevice meshnetDevice, bool allowTrafficRouting)
        {
            string statusError = allowTrafficRouting ? "Failed to allow traffic routing" : "Failed to block traffic routing";
            var exceptionType = allowTrafficRouting ? MeshnetExceptionType.FailedToAllowTrafficRouting : MeshnetExceptionType.FailedToBlockTrafficRouting;
            try
            {
                var response = await _meshnetDeviceRepository.PermissionTrafficRouting(meshnetDevice.Identifier, allowTrafficRouting);
                MeshnetValidatedExecution.ExecuteWithValidate(response, exceptionType, $"{statusError}.");
                await _eventFacade.Publish(new MeshnetPeersUpdated(meshnetDevice));

                // Routing changes reapply routing permissions and are validated with the same
                // allow or block exception type as the repository write.
                return MeshnetValidatedExecution.ExecuteWithValidate(await _meshnetManager.ReapplyRoutingPermissions(), exceptionType, $"{statusError}.");
            }
            catch (Exception e)
            {
                ReportToCrash(exceptionType, statusError, e);
                return MeshnetReturnStatus.Failure;
            }
        }

        public async Task<MeshnetReturnStatus> PermissionLocalNetworkAccess(MeshnetDevice meshnetDevice, bool allowLocalNetworkAccess)
        {
            string statusError = allowLocalNetworkAccess ? "Failed to allow local network access" : "Failed to block local network access";
            var exceptionType = allowLocalNetworkAccess ? MeshnetExceptionType.FailedToAllowLocalNetworkAccess : MeshnetExceptionType.FailedToBlockLocalNetworkAccess;
            try
            {
                var response = await _meshnetDeviceRepository.PermissionLocalNetworkAccess(meshnetDevice.Identifier, allowLocalNetworkAccess);
                MeshnetValidatedExecution.ExecuteWithValidate(response, exceptionType, $"{statusError}.");
                await _eventFacade.Publish(new MeshnetPeersUpdated(meshnetDevice));

                // Local network access also goes through ReapplyRoutingPermissions, not the peer
                // permissions used for incoming connections and files.
                return MeshnetValidatedExecution.ExecuteWithValidate(await _meshnetManager.ReapplyRoutingPermissions(), exceptionType, $"{statusError}.");
            }
            catch (Exception e)
            {
                ReportToCrash(exceptionType, statusError, e);
                return MeshnetReturnStatus.Failure;
            }
        }

        public async Task<MeshnetReturnStatus> PermissionReceivingFiles(MeshnetDevice meshnetDevice, bool allowReceivingFiles)
        {
            string statusError = allowReceivingFiles ? "Failed to allow receive files" : "Failed to block receive files";
            var exceptionType = allowReceivingFiles ? MeshnetExceptionType.FailedToAllowReceiveFiles : MeshnetExceptionType.FailedToBlockReceiveFiles;
            try
            {
                // The repository call used here is PermissionPeerSendFiles, and the flag is passed
                // through unchanged.
                var response = await _meshnetDeviceRepository.PermissionPeerSendFiles(meshnetDevice.Identifier, allowReceivingFiles);
                MeshnetValidatedExecution.ExecuteWithValidate(response, exceptionType, statusError);

                await _eventFacade.Publish(new MeshnetPeersUpdated(meshnetDevice));
                return MeshnetValidatedExecution.ExecuteWithValidate(await _meshnetManager.ReapplyPeersPermissions(), MeshnetExceptionType.FailedToApplyFirewallRules, $"{statusError}.");
            }
            catch (Exception e)
            {
                ReportToCrash(exceptionType, statusError, e);
                return MeshnetReturnStatus.Failure;
            }
        }

        public async Task<MeshnetReturnStatus> DeleteDevice(MeshnetDevice meshnetDevice)
        {
            try
            {
                var response = await _meshnetDeviceRepository.DeleteMachine(meshnetDevice);
                // Only this validation receives _developerAnalytics; the reapply validations below
                // do not.
                MeshnetValidatedExecution.ExecuteWithValidate(response, MeshnetExceptionType.DeleteFailed, "Failed to delete device.", _developerAnalytics);
                await _eventFacade.Publish(new MeshnetPeersUpdated(meshnetDevice));

                // Both reapply results are validated but discarded, and peers are reapplied before
                // routing.
                MeshnetValidatedExecution.ExecuteWithValidate(await _meshnetManager.ReapplyPeersPermissions(), MeshnetExceptionType.FailedToApplyFirewallRules, $"Failed to delete device.");
                MeshnetValidatedExecution.ExecuteWithValidate(await _meshnetManager.ReapplyRoutingPermissions(), MeshnetExceptionType.FailedToBlockTrafficRouting, $"Failed to delete device.");

                // The refresher runs only after deletion and both reapply steps, and Success is
                // returned only after it; an exception from any earlier step skips the refresh and
                // yields Failure.
                await _meshnetRefresher.Refresh();
                return MeshnetReturnStatus.Success;
            }
            catch (Exception e)
            {
                ReportToCrash(MeshnetExceptionType.DeleteFailed, "Failed to delete device", e);
                return MeshnetReturnStatus.Failure;
            }
        }

        /// <summary>
        /// Wraps the caught exception in a MeshnetException of the given type, keeping the original
        /// as its inner exception. For example, "Failed to delete device" and an original message
        /// "Timed out" become "Failed to delete device: Timed out". The exception is only logged,
        /// not thrown, so callers go on to their fallback return.
        /// </summary>
        private void ReportToCrash(MeshnetExceptionType type, string statusError, Exception e)
        {
            var exception = new MeshnetException(type, $"{statusError}: {e.Message}", e);
            _log.LogErrorReport(exception.StampStackTrace(), "Meshnet error. {0}", statusError);
        }
        
        public async Task<MeshnetReturnStatus> PermissionAlwaysAcceptFiles(MeshnetDevice meshnetDevice, bool autoAccept)
        {
            string statusError = autoAccept ? "Failed to allow always accept files" : "Failed to block always accept files";
            var exceptionType = autoAccept ? MeshnetExceptionType.FailedToAllowAcceptAllFiles : MeshnetExceptionType.FailedToBlockAcceptAllFiles;
            try
            {
                var response = await _meshnetDeviceRepository.PermissionAlwaysAcceptFiles(meshnetDevice.Identifier, autoAccept);
                // Unlike the other permission methods, no reapply step follows; the validated
                // repository response itself is returned after the event is published.
                var validatedResponse = MeshnetValidatedExecution.ExecuteWithValidate(response, exceptionType, statusError);
                await _eventFacade.Publish(new MeshnetPeersUpdated(meshnetDevice));
                return validatedResponse;
            }
            catch (Exception e)
            {
                ReportToCrash(exceptionType, statusError, e);
                return MeshnetReturnStatus.Failure;
            }
        }
    }
#nullable restore
}
