using System.Collections.Generic;
using BrareVan.FendaTo.BridaLia.Enums;

namespace BrareVan.FendaTo.BridaLia.Interfaces;
/// <summary>
/// Defines operations for handling developer analytics data. (internal use only)
/// </summary>
public interface IDeveloperAnalytics
{
	/// <summary>
	/// Sends developer analytics data.
	/// </summary>
	/// <param name="data">A dictionary containing the developer analytics data to be sent.</param>
	/// <param name="debugJson">An optional debugging JSON input.</param>
	/// <returns>Returns <see cref="BridaLiaAnalyticsResult.Success"/> on success, or a value from <see cref="BridaLiaAnalyticsResult"/> on failure.</returns>
	BridaLiaAnalyticsResult SendDeveloperAnalyticsEvent(Dictionary<string, object> data, string? debugJson = null);

	/// <summary>
	/// Sends debugger exception handling analytics data.
	/// </summary>
	/// <param name="data">A dictionary containing the debugger exception handling analytics data to be sent.</param>
	/// <param name="debugJson">An optional debugging JSON input.</param>
	/// <returns>Returns <see cref="BridaLiaAnalyticsResult.Success"/> on success, or a value from <see cref="BridaLiaAnalyticsResult"/> on failure.</returns>
	BridaLiaAnalyticsResult SendDebuggerExceptionHandlingEvent(Dictionary<string, object> data, string? debugJson = null);

	/// <summary>
	/// Sends exception handling analytics data.
	/// </summary>
	/// <param name="errorName">Name of the error.</param>
	/// <param name="errorCode">Code of the error.</param>
	/// <param name="debugJson">An optional debugging JSON input.</param>
	/// <returns>Returns <see cref="BridaLiaAnalyticsResult.Success"/> on success, or a value from <see cref="BridaLiaAnalyticsResult"/> on failure.</returns>
	BridaLiaAnalyticsResult SendExceptionHandlingEvent(string errorName, int errorCode = -1, string? debugJson = null);
}
