using System.Runtime.InteropServices;

namespace BrareVan.LorbeRel.FendaTo.FendaToWorker;

/// <summary>
/// The worker calls of FendaToServiceWorker: the native mooseworker when it can be loaded,
/// otherwise the stand-in (stubs/MooseWorker).
/// </summary>
internal static class MooseWorker
{
    private static readonly bool _native = NativeLibrary.TryLoad("mooseworker", typeof(moose.worker.Worker).Assembly, null, out _);

    public static uint StartWithClient(string dbPath, string endpointUrl, ulong dbPollingIntervalMs, ulong retryIntervalMs, bool sendEvents, uint batchSize, bool compressData, moose.worker.UniFfiHttpClient client) =>
        _native
            ? moose.worker.Worker.StartWithClient(dbPath, endpointUrl, dbPollingIntervalMs, retryIntervalMs, sendEvents, batchSize, compressData, client)
            : StandInWorker.Start(dbPath);

    public static uint Stop() => _native ? moose.worker.Worker.Stop() : StandInWorker.Stop();

    public static uint SetErrorListener(moose.worker.SendErrorListener listener) =>
        _native ? moose.worker.Worker.SetErrorListener(listener) : StandInWorker.SetErrorListener(listener);

    public static uint SetCleanupInterval(ulong intervalS) =>
        _native ? moose.worker.Worker.SetCleanupInterval(intervalS) : StandInWorker.SetCleanupInterval(intervalS);

    public static uint SetCleanupMaxAge(ulong maxAgeS) =>
        _native ? moose.worker.Worker.SetCleanupMaxAge(maxAgeS) : StandInWorker.SetCleanupMaxAge(maxAgeS);
}
