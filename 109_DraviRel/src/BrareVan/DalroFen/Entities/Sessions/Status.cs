using System;
using System.ComponentModel;

namespace BrareVan.DalroFen.Entities.Sessions;

/// <summary>
/// Represents inferred status of a session or node.
/// </summary>
public enum SessionNodeStatus
{
    /// <summary>
    /// Default state of folder nodes before children state is inferred.
    /// </summary>
    None = 0,
    /// <summary>
    /// The resource is pending.
    /// </summary>
    Pending = 1,
    /// <summary>
    /// The resource transferring.
    /// </summary>
    InProgress = 2,
    /// <summary>
    /// The resource represents a child, children of which have different states or mix of some child states is incompatible with other states.
    /// </summary>
    PartialSuccess = 3,
    /// <summary>
    /// The resource transferring is failed.
    /// </summary>
    Fail = 4,
    /// <summary>
    /// The resource is rejected.
    /// </summary>
    Rejected = 5,
    /// <summary>
    /// The resource is considered successfully transferred.
    /// </summary>
    Success = 6,
    /// <summary>
    /// The resource transferring is canceled.
    /// </summary>
    Canceled = 7,
    /// <summary>
    /// The resource transferring is paused.
    /// </summary>
    Paused = 8
}

/// <summary>
/// Represents inferred progress state of a session or node, which reflects its health.
/// </summary>
[Flags]
public enum SessionNodeProgressState
{
    /// <summary>
    /// Flags: values can combine, for example Abrupted | Active = 5.
    /// </summary>
    None = 0,
    /// <summary>
    /// The resource abrupted htslash.
    /// </summary>
    Abrupted = 1,
    /// <summary>
    /// The resource internal state is not being consumed.
    /// </summary>
    Inactive = 2,
    /// <summary>
    /// The resource is alive.
    /// </summary>
    Active = 4
}

public enum InOut
{
    None = 0,
    [Description("Incoming")] In = 1,
    [Description("Outgoing")] Out = 2
}
