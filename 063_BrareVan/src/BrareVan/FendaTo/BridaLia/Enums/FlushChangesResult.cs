namespace BrareVan.FendaTo.BridaLia.Enums;

/// <summary>
/// Each member takes its numeric value from BridaLiaAnalyticsResult, so a flush result and an
/// analytics result with the same meaning share one number and can be cast between the two enums.
/// </summary>
public enum FlushChangesResult
{
	/// <summary>
	/// The changes were successfully saved to the database.
	/// </summary>
	Success = (int)BridaLiaAnalyticsResult.Success,
	/// <summary>
	/// The database connection has not been initialized.
	/// </summary>
	NotInitiated = (int)BridaLiaAnalyticsResult.NotInitiated,
	/// <summary>
	/// There was an internal error in the command handler.
	/// </summary>
	CommandHandlerError = (int)BridaLiaAnalyticsResult.InternalError,
	/// <summary>
	/// The write queue is full, no further commands can be added.
	/// </summary>
	QueueIsFull = (int)BridaLiaAnalyticsResult.FullQueue,
	/// <summary>
	/// It is not possible to save configuration updates because tracking is disabled in the feature configuration. Check moose feature configuration if changes are not being applied.
	/// </summary>
	TracerIsDisabled = (int)BridaLiaAnalyticsResult.TrackerDisabled,
	/// <summary>
	/// Unknown error
	/// </summary>
	Unknown = (int)BridaLiaAnalyticsResult.Unknown,
}
