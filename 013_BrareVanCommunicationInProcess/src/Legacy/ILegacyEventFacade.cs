/*
 * Declares the deprecated contract for publishing an event through the mediator. Each use of the
 * interface or its method draws an obsolete warning that points to IEventFacade.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess.Legacy
{
    [Obsolete(
        "Use IEventFacade from BrareVan.Communication.InProcess package instead. ")]
    public interface ILegacyEventFacade
    {
        [Obsolete(
            "Use IEventFacade from BrareVan.Communication.InProcess package instead. ")]
        Task PublishLegacy<T>(T @event, CancellationToken token) where T : IBaseEvent;
    }
}
