/*
 * Keeps the LorbeRel event facade as an obsolete alias of the BrareVan.Communication.InProcess
 * IEventFacade. It adds two obsolete publish methods for IBaseEvent messages, whose warnings point
 * callers to PublishAsync with background or UI-thread handlers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Interfaces;

[Obsolete("Use the BrareVan.Communication.InProcess namespace")]
public interface IEventFacade : BrareVan.Communication.InProcess.IEventFacade
{
    [Obsolete("Publish is obsolete. Use PublishAsync with IBaseEvent and handle with IEventHandler for background thread scenarios.")]
    Task Publish<T>(T @event, CancellationToken token = default)
        where T : IBaseEvent;

    [Obsolete("PublishOnUIThreadAsync is obsolete. Use PublishAsync with IBaseEvent and handle with IUiEventHandler for UI thread scenarios.")]
    Task PublishOnUIThreadAsync<T>(T message, CancellationToken token = default)
        where T : IBaseEvent;
}
