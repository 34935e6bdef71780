// Stand-in for the vendor's native `mooseworker` library behind moose.worker.Worker (150): the
// worker that uploads the analytics database's events. It can't be had here, and no run leaves this
// machine, so this one only keeps the worker's state: started or stopped, and its database; it takes
// the settings and the error listener and sends nothing. Result codes are the worker's own (0 success, 2 already started).
// Compiled into BrareVan.LorbeRel.FendaTo (084) as a linked file; MooseWorker picks it.
using moose.worker;

namespace BrareVan.LorbeRel.FendaTo.FendaToWorker;

internal static class StandInWorker
{
    private const uint Success = 0, AlreadyStarted = 2;
    private static readonly object _lock = new();

    public static bool IsRunning { get; private set; }
    public static string? DbPath { get; private set; }

    public static uint Start(string dbPath)
    {
        lock (_lock)
        {
            if (IsRunning)
            {
                return AlreadyStarted;
            }

            IsRunning = true;
            DbPath = dbPath;
            return Success;
        }
    }

    public static uint Stop()
    {
        lock (_lock)
        {
            IsRunning = false;
            return Success;
        }
    }

    public static uint SetErrorListener(SendErrorListener listener) => Success;

    public static uint SetCleanupInterval(ulong intervalS) => Success;

    public static uint SetCleanupMaxAge(ulong maxAgeS) => Success;
}
