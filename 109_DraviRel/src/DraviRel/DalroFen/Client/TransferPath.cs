/*
 * Holds one file of a transfer together with its ordered list of state events, the last of which
 * counts as the current state. Status codes, coalesced states and incoming or outgoing paths are
 * all derived from that history. They fall back to the transfer or the Downloads folder when the
 * history lacks the needed entry.
 */
using System;
using System.IO;
using System.Linq;
using DraviRel.DalroFen.Client.Utilities;

namespace DraviRel.DalroFen.Client;

internal class TransferPath
{
    public string BasePath { get; set; } = string.Empty;
    public string RelativePath { get; set; } = string.Empty;
    public long Created { get; set; }
    public string FileId { get; set; } = string.Empty;
    public Guid TransferId { get; set; }
    public long Size { get; set; }
    public long BytesSent { get; set; }
    public long BytesReceived { get; set; }

    public long SizeCompleted => BytesSent + BytesReceived;

    public PathStateEvent[] States { get; set; } = Array.Empty<PathStateEvent>();

    private PathState? GetCurrentState()
    {
        // An empty history means no state yet, reported as null and shown as 'undefined' in
        // ToInfoString.
        return States.Length == 0 ? null : States[States.Length - 1].State;
    }

    internal PathStateEvent GetLastStateEvent()
    {
        return States.Length == 0 ? null : States[States.Length - 1];
    }

    private long? GetStatusCode()
    {
        // Only a failed path carries its own status code. Otherwise null lets the public overload
        // fall back to the transfer's code.
        return GetCurrentState() == PathState.failed ? GetLastStateEvent()?.StatusCode : default;
    }

    internal long? GetStatusCode(Transfer transfer)
    {
        return GetStatusCode() ?? transfer.GetStatusCode();
    }

    internal PathState? CoalesceState(InternalTransferState? transferState)
    {
        return transferState.ToPathState(GetCurrentState());
    }

    internal (string, string) GetIncomingPath()
    {
        var pendingState = States.FirstOrDefault(s => s.State == PathState.pending);
        if (pendingState == null)
        {
            // Without a pending event the file was never accepted, so only the default Downloads
            // folder is known.
            return (KnownFolders.DownloadsFolder, null);
        }

        var completedState = States.FirstOrDefault(s => s.State == PathState.completed);
        if (completedState == null)
        {
            // Incoming file was accepted, but not completed
            return (pendingState.BaseDir, null);
        }

        // The relative part comes from passing the completed event's FinalPath to ReplaceFirst,
        // with the pending BaseDir plus a separator to be replaced by an empty string.
        var relativePath = completedState.FinalPath.ReplaceFirst(pendingState.BaseDir + Path.DirectorySeparatorChar, "");
        return (pendingState.BaseDir, relativePath);
    }

    internal (string, string) GetPreferredIncomingPath()
    {
        var pendingState = States.FirstOrDefault(s => s.State == PathState.pending);
        return (pendingState?.BaseDir ?? KnownFolders.DownloadsFolder, RelativePath.SlashesToPath());
    }

    internal (string, string) GetOutgoingPath()
    {
        return (BasePath.SlashesToPath(), RelativePath.SlashesToPath());
    }

    public override string ToString()
    {
        return $"'{RelativePath}' {ToInfoString()}";
    }

    public string ToInfoString()
    {
        return $"(file_id: '{FileId}', size: {Size}, state: '{GetCurrentState()?.ToString() ?? "undefined"}')";
    }
}
