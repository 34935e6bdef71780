/*
 * Maps analytics call outcomes to fixed integer codes. Zero means success, and the numbering has
 * gaps, so a code such as 1 or 6 has no member.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public enum BridaLiaAnalyticsDto
{
    Success = 0,

    NotInitiated = 2,
    AlreadyInitiated = 3,
    ContextRetrievalError = 4,
    SQLiteConnectionError = 5,
    SendError = 8,
    InputError = 11,
    VersionIncompatibilityError = 12,
    CommandHandlerError = 13,
    CommandQueueIsFullError = 16,
    CommandQueueTrackerIsDisabledError = 17,

    /// <summary>
    /// Codes 101 to 103 are still successes, but each reports that some stored data was deleted.
    /// </summary>
    SuccessButDbWasDeleted = 101,
    SuccessButAllTrackersContextWasDeleted = 102,
    SuccessButCurrentTrackerContextWasDeleted = 103,
    /// <summary>
    /// These two sit at the very top of the int range, so they can never collide with the
    /// low-numbered codes above.
    /// </summary>
    WrapperCaughtException = int.MaxValue - 1,
    Unknown = int.MaxValue,
}
