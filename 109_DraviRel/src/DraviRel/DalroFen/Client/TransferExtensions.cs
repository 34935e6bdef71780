/*
 * Maps transfer-level state onto a single path's state and formats transfers with their paths for
 * logging.
 */
using System;
using System.Text;
using Microsoft.Extensions.Logging;

namespace DraviRel.DalroFen.Client;

internal static class TransferExtensions
{
    /// <summary>
    /// A failed transfer marks the path failed. A cancelled one turns a missing, pending, started,
    /// rejected or paused path state into rejected and keeps any other. All other transfer states
    /// leave the path state as it is.
    /// </summary>
    internal static PathState? ToPathState(this InternalTransferState? state, PathState? pathState)
    {
        return state switch
        {
            InternalTransferState.failed => PathState.failed,
            InternalTransferState.cancel => pathState switch
            {
                null => PathState.rejected,
                PathState.pending => PathState.rejected,
                PathState.started => PathState.rejected,
                PathState.rejected => PathState.rejected,
                PathState.paused => PathState.rejected,
                _ => pathState
            },
            _ => pathState
        };
    }

    internal static string ToLogString(this Transfer[] transfers, LogLevel level)
    {
        // An empty array still yields a leading line break, so the text starts on its own line as
        // in the non-empty case.
        if (transfers.Length == 0)
            return Environment.NewLine + "(no transfers)";

        var sb = new StringBuilder();
        sb.AppendLine();

        foreach (var ch in transfers)
        {
            sb.AppendLine(ch.ToString());
            foreach (var sf in ch.Paths)
            {
                sb.Append(" - ");
                // LogLevel order is Trace, Debug, Information…, so only Trace and Debug write
                // the full string including the relative path.
                sb.AppendLine(level <= LogLevel.Debug ? sf.ToString() : sf.ToInfoString());
            }
        }

        return sb.ToString();
    }
}
