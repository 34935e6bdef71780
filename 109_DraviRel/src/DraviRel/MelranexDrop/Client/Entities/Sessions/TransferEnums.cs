/*
 * Enums for session direction, the source that started a transfer, a node's in-progress sub-state,
 * and a status shared by sessions and files.
 */
#nullable enable

namespace DraviRel.MelranexDrop.Client.Entities.Sessions;

public enum InOut
{
    None,
    In,
    Out
}

public enum StartSource
{
    Application,
    Cli
}

public enum SessionNodeProgressState
{
    None,
    Throttled,
    Verifying,
    Finalizing
}


/// <summary> 
/// Session or File status
/// </summary>
public enum SessionNodeStatus
{
    None,
    Pending,
    InProgress,
    Success, // same as finished
    PartialSuccess,
    Canceled,
    Rejected,
    Fail,
    Paused
}
