/*
 * Converts each FileActivityEvent into a FileActivityDetected message, copying its activity type
 * into DetectionState and its name into FileName, and publishes it through the event facade.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Core.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.FileProtection;

internal class FileProtectionEventHandler : IFileProtectionEventHandler
{
    private readonly IEventFacade _eventFacade;

    public FileProtectionEventHandler(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public async Task HandleAsync(FileActivityEvent @event)
    {
        await _eventFacade.Publish(new FileActivityDetected
        {
            DetectionState = @event.FileActivityType,
            FileName = @event.Name,
        });
    }
}
