/*
 * Merges a transfer's state into a path's state and renders transfers as multi-line log text.
 */
using System;
using System.Text;
using Microsoft.Extensions.Logging;

namespace BrareVan.MelranexDrop.Transfers;

internal static class TransferExtensions
{
    /// <summary>
    /// A cancelled transfer turns a missing, pending, started, rejected or paused path into
    /// rejected but keeps any other path state. A failed transfer makes every path failed.
    /// Otherwise the path's own state stands, and the result is null only when the path has none.
    /// </summary>
    internal static PathState? ToPathState(
        this InternalTransferState? state,
        PathState? pathState) =>
        (state, pathState) switch
        {
            (InternalTransferState.cancel, null) => PathState.rejected,
            (InternalTransferState.cancel, PathState.pending) => PathState.rejected,
            (InternalTransferState.cancel, PathState.started) => PathState.rejected,
            (InternalTransferState.cancel, PathState.rejected) => PathState.rejected,
            (InternalTransferState.cancel, PathState.paused) => PathState.rejected,
            (InternalTransferState.failed, _) => PathState.failed,
            (_, PathState it) => it,
            _ => null,
        };

    /// <summary>
    /// Paths appear in full at Debug level or more verbose; at less verbose levels only the info string is used,
    /// which omits the relative path.
    /// </summary>
    internal static string ToLogString(this Transfer[] transfers, LogLevel level)
    {
        // Both branches start with a newline, so the output always begins on its own line.
        if (transfers.Length == 0)
            return Environment.NewLine + "(no transfers)";

        var builder = new StringBuilder();

        builder.AppendLine();
        foreach (var transfer in transfers)
        {
            builder.AppendLine(transfer.ToString());
            foreach (var path in transfer.Paths)
            {
                builder.Append(" - ");
                builder.AppendLine(level <= LogLevel.Debug ? path.ToString() : path.ToInfoString());
            }
        }

        return builder.ToString();
    }
}
