/*
 * Outcome codes for a worker run, each with an explicit value; the values skip numbers, so member
 * order implies nothing.
 */
namespace BrareVan.LorbeRel.FendaTo.FendaToWorker;

internal enum WorkerResult
{
    Success = 0,
    UnableToObtainLock = 1,
    AlreadyStarted = 2,
    SQLiteConnectionError = 5,
    GetContextError = 10,
    InputError = 11,
    VersionIncompatibilityError = 12,
    JobFailed = 13,
    InvalidDatabasePath = 14,
    ContextMapError = 15,
    SuccessDatabaseDeletedDueToCorruption = 101,
    /// <summary>
    /// The catch-all failures sit at the top of the int range.
    /// </summary>
    WrapperCaughtException = int.MaxValue - 1,
    Unknown = int.MaxValue,
}
