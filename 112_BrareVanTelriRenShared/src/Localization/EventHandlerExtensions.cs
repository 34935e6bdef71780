using System;
using Microsoft.Extensions.Logging;

namespace BrareVan.TelriRen.Shared.Localization;

internal static class EventHandlerExtensions
{
    /// <summary>
    /// Calls each subscriber in turn; one that throws is logged and the rest are still called.
    /// </summary>
    internal static void Raise(this EventHandler eh, object sender, EventArgs e, ILogger logger)
    {
        foreach (EventHandler handler in eh.GetInvocationList())
        {
            try
            {
                handler(sender, e);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Event handler failed");
            }
        }
    }
}
