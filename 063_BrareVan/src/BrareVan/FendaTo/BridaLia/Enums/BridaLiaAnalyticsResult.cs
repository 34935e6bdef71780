/*
 * Result codes for analytics operations, each tagged with a System.ComponentModel Description that
 * can be read by reflection as a readable message. FlushChangesResult takes its numbers from these
 * members, so a shared meaning keeps the same integer across both enums.
 */
using System.ComponentModel;

namespace BrareVan.FendaTo.BridaLia.Enums;

/// <summary>
/// Values are explicit and not contiguous: 1, 9, 10, 12 and 19 to 98 are unassigned. Casting one of
/// those integers here gives a value with no name and no Description.
/// </summary>
public enum BridaLiaAnalyticsResult
{
	/// <summary>
	/// Indicates that the operation was successful.
	/// </summary>
	[Description("Indicates that the operation was successful.")]
	Success = 0,
	[Description("Fendato was not initiate")]
	NotInitiated = 2,
	[Description("Fendato was already initiated")]
	AlreadyInitiated = 3,
	[Description("Context retrieval error")]
	ContextRetrievalError = 4,
	[Description("SQLite connect error")]
	SQLiteConnectError = 5,
	[Description("Context not found")]
	ContextNotFound = 6,
	[Description("Context set error")]
	ContextSetError = 7,
	[Description("Send error (writing to SQLite)")]
	SqliteError = 8,
	/// <summary>
	/// The description ties this code to an 'exp_moose_ver' input in the wrong format.
	/// </summary>
	[Description("Input error. Can happen in case inputed 'exp_moose_ver' is in incorrect format")]
	InputError = 11,
	[Description("Command handler error")]
	InternalError = 13,
	[Description("Context history retrieval error")]
	ContextHistoryRetrievalError = 14,
	[Description("ontext history creation error")]
	ContextHistoryCreationError = 15,
	/// <summary>
	/// FullQueue and TrackerDisabled share their numbers, 16 and 17, with
	/// FlushChangesResult.QueueIsFull and TracerIsDisabled.
	/// </summary>
	[Description("Command queue error. The queue is full, so it is not possible to add more until some space is released.")]
	FullQueue = 16,
	[Description("Command queue error. The queue is disabled, so it is not possible to add more until queuing is enabled.")]
	TrackerDisabled = 17,
	[Description("Event body size is too big")]
	EventBodyTooBig = 18,
	/// <summary>
	/// The last codes jump to 99 and then to int.MaxValue minus one and int.MaxValue, far from the
	/// small error codes above.
	/// </summary>
	[Description("Event was not sent to fendato because it is disabled via feature config")]
	DisabledViaFeatureConfig = 99,

	/// <summary>
	/// Init excepion
	/// </summary>
	[Description("Init excepion")]
	WrapperCaughtException = 2147483646,
	/// <summary>
	/// Unknown error
	/// </summary>
	[Description("Unknown error")]
	Unknown = int.MaxValue,
}
