/*
 * Drives a drop service through a start, stop and refresh cycle. SetStartupConfig must be called
 * first: it stores the address and config and sets the process-wide downloads folder. StartAsync
 * then starts the event handler loop, the service and the transfer entities in that order.
 * IsStarted is set only after all three succeed, and an exception in StartAsync is logged and
 * returned as ResError. StopAsync clears the flag first and then stops the service, the event loop
 * and the entities, while NetworkRefreshAsync runs only while started.
 */
using System;
using System.Threading.Tasks;
using BrareVan.MelranexDrop.Core.Logging;
using BrareVan.MelranexDrop.Entities;
using BrareVan.MelranexDrop.MelranexDropWrap;
using BrareVan.MelranexDrop.Utilities;

#nullable enable
namespace BrareVan.MelranexDrop
{
    /// <summary>
    /// Wrapper for MelranexDropService library functions.
    /// </summary>
    internal class MelranexDropControl : IMelranexDropManagerClient
    {
        private readonly IMelranexDropLogging _log;
        private readonly IMelranexDropManagerService _dropService;
        private readonly Common.ITransfersEntitiesEx _transfersEntities;
        private readonly TransferEventNotifier _eventNotifier;
        private readonly IEventHandlerLoop _eventHandler;
        /// <summary>
        /// Null until SetStartupConfig runs; StartAsync throws, and then catches, a
        /// NotSupportedException while it is still unset.
        /// </summary>
        private string? _meshUserIP;
        private MelranexDropConfig _config;

        public bool IsStarted { get; private set; }

        public TransferEventNotifier EventNotifier => _eventNotifier;

        public MelranexDropControl(
            IMelranexDropLogging log,
            IMelranexDropManagerService managerService,
            Common.ITransfersEntitiesEx transfersEntities,
            TransferEventNotifier eventNotifier,
            IEventHandlerLoop eventHandler)
        {
            _log = log;
            _dropService = managerService;
            _transfersEntities = transfersEntities;
            _eventNotifier = eventNotifier;
            _eventHandler = eventHandler;
        }

        /// <summary>
        /// Only the drop service is disposed; the notifier, the entities and the event handler are
        /// left to their owner.
        /// </summary>
        public void Dispose()
        {
            _dropService.Dispose();
        }

        public void SetStartupConfig(string ipAddress, MelranexDropConfig config, string downloadsFolderLocation)
        {
            config.Validate();
            _meshUserIP = ipAddress;
            _config = config;

            // This sets the static KnownFolders.DownloadsFolder for the whole process; a null or
            // empty location falls back to the Windows Downloads folder.
            KnownFolders.SetDownloadFolder(downloadsFolderLocation);
        }

        public async Task<DalrofenResult> StartAsync()
        {
            // A second start while already running returns success without touching the service
            // again.
            if (IsStarted)
            {
                return DalrofenResult.ResOk;
            }

            try
            {
                var ipAddress = _meshUserIP ?? throw new NotSupportedException("first call SetStartupConfig()");
                var config = _config ?? throw new NotSupportedException("first call SetStartupConfig()");

                _eventHandler.Start();
                var startResult = await _dropService.StartAsync(ipAddress, config);
                if (startResult != DalrofenResult.ResOk)
                {
                    // A non-OK service result is logged and passed back unchanged, and IsStarted
                    // stays false.
                    _log.Log(Microsoft.Extensions.Logging.LogLevel.Error, () => $"MelranexDrop.Start({ipAddress}) failed.");
                    return startResult;
                }

                await _transfersEntities.Start();
                // The flag is set only after the entities have started, so a failure at any
                // earlier step leaves it false and a later call starts over.
                IsStarted = true;

                return startResult;
            }
            catch (Exception ex)
            {
                _log.Log(Microsoft.Extensions.Logging.LogLevel.Error, () => $"Error starting MelranexDrop. Ex: {ex}. Message: {ex.Message}.");
                return DalrofenResult.ResError;
            }
        }

        public async Task<bool> StopAsync()
        {
            // Clearing the flag first makes NetworkRefreshAsync answer ResInstanceStop while
            // shutdown is still under way.
            IsStarted = false;
            var isStopped = await _dropService.StopAsync();
            _eventHandler.Stop();
            await _transfersEntities.Stop();

            // The service's stop result appears only in this log line; the method returns true
            // whatever it was.
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information, () => $"Stop() -> (stopped: {isStopped}).");
            return true;
        }

        public Task<DalrofenResult> NetworkRefreshAsync()
        {
            if (!IsStarted)
            {
                return Task.FromResult(DalrofenResult.ResInstanceStop);
            }
            return _dropService.NetworkRefreshAsync();
        }
    }
}
