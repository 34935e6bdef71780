#nullable enable
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.NotificationCenter;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter;

/// <summary>
/// Hands each new notice the client receives to every notification processor that can process it; a failing
/// processor is logged and does not stop the others.
/// </summary>
public class NotificationCenterMessageDispatcher(
    NotificationCenterClient client,
    IEnumerable<INotificationProcessor> processors,
    ILogger<NotificationCenterMessageDispatcher> logger) : IBeforeStartup
{
    public Task OnBeforeStartup()
    {
        client.NotificationCenterMessageReceived += (_, e) =>
        {
            foreach (var processor in processors.Where(p => p.CanProcess(e.Payload)))
            {
                processor.Process(e.Payload).SafeIgnore(logger);
            }
        };
        return Task.CompletedTask;
    }
}
