/*
 * Managed enums for the wrapper API. ThreatProtectionAppAnalyticsResult holds the native result
 * codes, which leave gaps, plus two wrapper-only values at the top of the int range.
 * AnalyticsResultHelper turns any code missing from it into Unknown.
 */
namespace BrareVan.FendaTo.ThreatProtectionApp.Enums
{
    public enum FileCleanState : int {
        None = 0,
        True = 1,
        False = 2
    }

    public enum ThreatProtectionAppAnalyticsResult : int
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
        SuccessButDbWasDeleted = 101,
        SuccessButAllTrackersContextWasDeleted = 102,
        SuccessButCurrentTrackerContextWasDeleted = 103,
        /// <summary>
        /// ThreatProtectionAppLoggingInit returns this value when a native call throws.
        /// </summary>
        WrapperCaughtException = 0x7FFFFFFE,
        Unknown = 0x7FFFFFFF,
    }
    public enum WebThreatsRefreshInterval : int {
        Realtime = 1,
        Every30Sec = 2,
        Paused = 3
    }
}
