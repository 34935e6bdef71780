using System.Threading;
using System.Threading.Tasks;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Internal.InApp;

/// <summary>
/// Internal Braze in-app message service that handles trigger processing and message display.
/// </summary>
internal interface IBrazeInAppMessageService
{
    /// <summary>
    /// Triggers an in-app message based on the specified trigger event.
    /// </summary>
    /// <param name="trigger">The trigger event to process.</param>
    /// <param name="triggerCondition">The condition that caused the trigger.</param>
    /// <param name="ct">Cancellation token to observe.</param>
    /// <returns>A task representing the asynchronous trigger operation.</returns>
    Task TriggerMessage(TriggerInformation trigger, TriggerCondition triggerCondition, CancellationToken ct);
}
