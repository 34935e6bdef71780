/*
 * Handles notification-center messages that report a deleted Meshnet machine. CanProcess accepts
 * only payloads of that event type. Process then publishes a request to disable Meshnet, but only
 * when this machine's local identifier appears among the event's affected machines, and it logs
 * the receipt in every case.
 */
using BrareVan.LorbeRel.Common.Extensions;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Extensions;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Meshnet.App.NotificationCenter;

internal class MeshnetDeletedDeviceNotificationProcessor : INotificationProcessor
{
    private readonly IPersistentMeshnetKeysProvider _keysProvider;
    private readonly ILogger _log;
    private readonly IEventFacade _eventFacade;

    public MeshnetDeletedDeviceNotificationProcessor(IPersistentMeshnetKeysProvider keysProvider, IEventFacade eventFacade, ILogger<MeshnetDeletedDeviceNotificationProcessor> logger)
    {
        _keysProvider = keysProvider;
        _log = logger;
        _eventFacade = eventFacade;
    }

    public bool CanProcess(NotificationCenterPayload payload) =>
        payload.IsOfType(InAppNotificationEventType.MeshnetMachineDeleted);

    public async Task Process(NotificationCenterPayload payload)
    {
        if (IsUserMachineAffected(payload.Message?.Data?.Event))
        {
            _eventFacade.Publish(new MeshnetDisableFromApi()).SafeIgnore(_log);
        }

        _log.LogInformation("Received Meshnet device deleted message");
    }

    /// <summary>
    /// Each step of the null-conditional chain falls through to false through ?? false, so no
    /// disable is published if the event, its attributes or its list is missing. Example: with
    /// affected machines [A, B] and local identifier B, the result is true.
    /// </summary>
    private bool IsUserMachineAffected(Event? messageEvent) =>
        messageEvent?.Attributes?.AffectedMachines?.Contains(_keysProvider.LocalIdentifier) ?? false;
}
