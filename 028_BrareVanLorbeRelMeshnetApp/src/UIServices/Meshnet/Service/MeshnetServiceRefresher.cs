/*
 * Applies the current Meshnet map to the local mesh. It fetches the mesh map from the device
 * repository and, on success, refreshes the private key, sets up the mesh from that map and
 * publishes MeshnetPeersUpdated. The MelranexDrop service is started afterwards only when file
 * sharing is available and setup returned Success. Exceptions raised in these steps, including
 * those from validation, are caught and logged as a MeshnetRefreshException instead of reaching
 * callers such as the accept-invite path.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.Errors;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;
using BrareVan.LorbeRel.Meshnet.App.Validations;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;

internal class MeshnetServiceRefresher : IMeshnetServiceRefresher
{
    private readonly IMeshnetManager _meshnetManager;
    private readonly IMelranexDropServiceApp _dalroFenService;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IMeshnetAvailabilityChecker _availabilityChecker;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger _log;

    public MeshnetServiceRefresher(
        IMeshnetManager meshnetManager,
        IMeshnetDeviceRepository meshnetDeviceRepository,
        IMelranexDropServiceApp dalroFenService,
        IMeshnetAvailabilityChecker availabilityChecker,
        IEventFacade eventFacade,
        ILogger<MeshnetServiceRefresher> logger,
        IDeveloperAnalytics developerAnalytics)
    {
        _meshnetManager = meshnetManager;
        _dalroFenService = dalroFenService;
        _developerAnalytics = developerAnalytics;
        _availabilityChecker = availabilityChecker;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _eventFacade = eventFacade;
        _log = logger;
    }

    public async Task Refresh()
    {
        try
        {
            _log.LogInformation("Refreshing Meshnet");

            var mapInfo = await _meshnetDeviceRepository.GetMeshMap();
            // The bool result is ignored. An error code in the analytics list only sends an
            // analytics event and falls through with Success false, so no setup runs. Any other
            // error throws and skips straight to the catch block.
            mapInfo.ExecuteWithValidate(MeshnetExceptionType.RefreshFailed, "Failed to refresh Meshnet", _developerAnalytics);

            // Starts as Error so that a failed map fetch also keeps the MelranexDrop service from
            // starting.
            var meshnetSetupResult = MeshnetReturnStatus.Error;
            if (mapInfo.Success)
            {
                // The private key is refreshed before SetupMesh applies the map.
                await _meshnetManager.RefreshPrivateKey().ConfigureAwait(false);
                meshnetSetupResult = await _meshnetManager.SetupMesh(mapInfo.Value);
                await _eventFacade.Publish(new MeshnetPeersUpdated());
                _log.LogInformation("Refreshing Meshnet was successful");
            }

            if (_availabilityChecker.IsFileSharingAvailable() && meshnetSetupResult == MeshnetReturnStatus.Success)
            {
                _log.LogInformation("Checking DalroFen status");
                await _dalroFenService.Start();
            }
        }
        catch (Exception e)
        {
            _log.LogErrorReport(
                new MeshnetRefreshException(
                    MeshnetExceptionType.RefreshFailed,
                    $"Failed to refresh Meshnet: {e.Message}",
                    e
                ),
                "Failed to refresh Meshnet");
        }
    }
}
