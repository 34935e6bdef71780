/*
 * Convenience overloads that pack loose arguments into the key/value dictionaries that
 * IDeveloperAnalytics takes. Each one then hands the dictionary and debugJson to the matching
 * interface method and returns its result unchanged.
 */
using System.Collections.Generic;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.Core.Interfaces;
using Microsoft.Extensions.Logging;

namespace BrareVan.FendaTo.BridaLia;

public static class DeveloperAnalyticsExtensions
{
	/// <inheritdoc cref="IDeveloperAnalytics.SendDeveloperAnalyticsEvent(Dictionary{string, object}, string?)"/>
	public static BridaLiaAnalyticsResult SendDeveloperAnalyticsEvent(this IDeveloperAnalytics analytics, string message, LogLevel level, int arbitraryIntegerValue = -1, string? debugJson = null)
	{
		// Keys are lowercase here. The value entry is -1 when the caller omits it, and level goes
		// in as the boxed LogLevel value, not its name.
		var data = new Dictionary<string, object>()
		{
			{ "message", message },
			{ "value", arbitraryIntegerValue },
			{ "level", level },
		};
		// This call goes to the interface's dictionary overload rather than back to this method,
		// because the argument types match that member.
		return analytics.SendDeveloperAnalyticsEvent(data, debugJson);
	}

	/// <inheritdoc cref="IDeveloperAnalytics.SendDebuggerExceptionHandlingEvent(Dictionary{string, object}, string?)"/>
	public static BridaLiaAnalyticsResult SendDebuggerExceptionHandlingEvent(this IDeveloperAnalytics analytics, string message, string name, int code = 0, string developerNote = "", string? debugJson = null)
	{
		// These keys are PascalCase, unlike the event above. Code defaults to 0 and developerNote
		// to an empty string, so omitting them still sends both entries.
		var data = new Dictionary<string, object>()
		{
			{ "ExceptionMessage", message },
			{ "ExceptionType", name },
			{ "ExceptionCode", code },
			{ "DeveloperNote", developerNote },
		};
		return analytics.SendDebuggerExceptionHandlingEvent(data, debugJson);
	}
}
