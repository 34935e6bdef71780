/*
 * Refreshes the Meshnet service when a network-update notification concerns this machine. Process
 * acts only if three conditions hold: Meshnet is enabled in the user config, the keys provider's
 * local identifier is among the event's affected machines, and the service reports On. In every
 * other case it returns without doing anything.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.NotificationCenter;

internal class MeshnetLivePeerUpdateNotificationProcessor : INotificationProcessor
{
    private readonly IMeshnetService _meshnetService;
    private readonly IMeshnetUserConfigStore _meshnetUserConfig;
    private readonly IPersistentMeshnetKeysProvider _keysProvider;
    private readonly IMeshnetServiceRefresher _meshnetServiceRefresher;
    private readonly ILogger _log;

    public MeshnetLivePeerUpdateNotificationProcessor(
        IMeshnetService meshnetService,
        IMeshnetUserConfigStore meshnetUserConfig,
        IPersistentMeshnetKeysProvider keysProvider,
        IMeshnetServiceRefresher meshnetServiceRefresher,
        ILogger<MeshnetLivePeerUpdateNotificationProcessor> logger)
    {
        _meshnetService = meshnetService;
        _meshnetUserConfig = meshnetUserConfig;
        _keysProvider = keysProvider;
        _meshnetServiceRefresher = meshnetServiceRefresher;
        _log = logger;
    }

    public async Task Process(NotificationCenterPayload notificationCenterPayload)
    {
        var messageData = notificationCenterPayload?.Message?.Data;

        // The && chain short-circuits from left to right, so the service state is queried only
        // after the config and machine checks pass.
        var isLivePeerUpdateMessage = await _meshnetUserConfig.GetEnabled()
                                      && IsUserMachineAffected(messageData?.Event)
                                      && await _meshnetService.GetMeshnetState() == MeshnetState.On;

        if (!isLivePeerUpdateMessage)
        {
            return;
        }

        _log.LogInformation("Received Meshnet live peer update message");

        // The refresh is awaited, so Process completes only after it finishes.
        await _meshnetServiceRefresher.Refresh();
    }

    public bool CanProcess(NotificationCenterPayload payload)
    {
        // Only MeshnetNetworkUpdate payloads reach Process.
        return payload.IsOfType(InAppNotificationEventType.MeshnetNetworkUpdate);
    }

    /// <summary>
    /// A missing event or attributes yields false through the null-conditional chain and the ??
    /// default.
    /// </summary>
    private bool IsUserMachineAffected(Event? messageEvent)
        => messageEvent?.Attributes?.AffectedMachines.Contains(_keysProvider.LocalIdentifier) ?? false;
}
