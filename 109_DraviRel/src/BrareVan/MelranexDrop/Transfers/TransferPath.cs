/*
 * Describes one file in a transfer, with its sizes, byte counters and a state history whose last
 * event is its current state. Its status and state lookups can defer to the owning Transfer.
 */
using System;

namespace BrareVan.MelranexDrop.Transfers;

internal class TransferPath
{
    public long Created { get; set; }

    public Guid TransferId { get; set; }

    public string BasePath { get; set; } = string.Empty;

    public string RelativePath { get; set; } = string.Empty;

    public string FileId { get; set; } = string.Empty;

    public long Size { get; set; }

    public long BytesSent { get; set; }

    public long BytesReceived { get; set; }

    public PathStateEvent[] States { get; set; } = Array.Empty<PathStateEvent>();

    /// <summary>
    /// Adds both counters regardless of direction.
    /// </summary>
    public long SizeCompleted => BytesSent + BytesReceived;

    private PathState? GetCurrentState() =>
        States.Length > 0 ? States[States.Length - 1].State : null;

    internal PathStateEvent? GetLastStateEvent() =>
        States.Length > 0 ? States[States.Length - 1] : null;

    private long? GetStatusCode() =>
        GetCurrentState() == PathState.failed ? GetLastStateEvent()?.StatusCode : null;

    /// <summary>
    /// The path's own failure code wins, and the transfer's code is used only when the path has
    /// none, e.g. a started path under a failed transfer.
    /// </summary>
    internal long? GetStatusCode(Transfer transfer) => GetStatusCode() ?? transfer.GetStatusCode();

    internal PathState? CoalesceState(InternalTransferState? transferState) =>
        transferState.ToPathState(GetCurrentState());

    public override string ToString() => $"'{RelativePath}' {ToInfoString()}";

    public string ToInfoString() =>
        $"(file_id: '{FileId}', size: {Size}, state: '{GetCurrentState()?.ToString() ?? "undefined"}')";
}
