/*
 * Turns a nullable AutomationDataContext into JSON text, and returns an empty string when no value
 * is present, so callers always receive a string.
 */
using BrareVan.FendaTo.BridaLia.Models;
using System.Text.Json;

namespace BrareVan.FendaTo.BridaLia.Extensions;

internal static class AutomationDataContextExtensions
{
    public static string ToJson(this AutomationDataContext? automationDataContext)
    {
        if (automationDataContext.HasValue)
        {
            return JsonSerializer.Serialize(automationDataContext);
        }
        else return string.Empty;
    }
}
