/*
 * Numbered categories of MelranexDrop errors: panic, start, restart and unhandled exceptions.
 */
namespace BrareVan.LorbeRel.Meshnet.App.Errors;

internal enum MelranexDropExceptionType
{
    MelranexDropPanic = 0,
    FailedToStart = 1,
    UnhandledException = 2,
    FailedToRestart = 3,
}
