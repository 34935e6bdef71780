/*
 * Raises an event by calling each subscriber separately, so an exception in one handler is logged
 * and the remaining handlers still run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace BrareVan.UI.Localization.Internal;

internal static class EventHandlerExtensions
{
    internal static void Raise(this EventHandler? eh, object? sender, EventArgs e, ILogger logger)
    {
        foreach (var handler in GetInvocations(eh!))
        {
            if (handler is null)
            {
                continue;
            }

            try
            {
                handler(sender, e);
            }
            catch (Exception ex)
            {
                // With the NullLogger that TranslationManager passes, these errors are discarded.
                logger.LogError(ex, "Failed to raise event handler on LanguageChanged");
            }
        }
    }


    private static IEnumerable<EventHandler?> GetInvocations(EventHandler eh)
        => eh.GetInvocationList().Cast<EventHandler?>();
}
