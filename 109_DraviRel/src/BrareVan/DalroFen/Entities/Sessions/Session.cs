using System;
using System.Collections.Generic;
using BrareVan.DalroFen.Core;
using BrareVan.DalroFen.Utilities;

namespace BrareVan.DalroFen.Entities.Sessions;

/// <summary>
/// Represents a set of transferred files.
/// </summary>
public class Session
{
    /// <summary>
    /// Gets or sets a value indicating when the session was created.
    /// </summary>
    public DateTime CreatedTime { get; set; }

    /// <summary>
    /// Gets or sets a value indicating when the session was accepted.
    /// </summary>
    public DateTime AcceptedTime { get; set; }

    /// <summary>
    /// Gets or sets a value indicating when the session was finished.
    /// </summary>
    public DateTime FinishedTime { get; set; }

    /// <summary>
    /// Gets or sets the unique session ID.
    /// </summary>
    public Guid SessionId { get; set; }

    /// <summary>
    /// Gets or sets the hierarchical node tree.
    /// </summary>
    public SessionNode Root { get; set; }

    /// <summary>
    /// Gets the name of peer.
    /// </summary>
    public string Peer => Root.FileName;

    /// <summary>
    /// Gets or sets the transfer direction.
    /// </summary>
    public InOut Direction { get; set; }

    /// <summary>
    /// Gets or sets a flag indicating whether this session has triggered a notification yet.
    /// </summary>
    public bool IsNotificationShown { get; set; }

    /// <summary>
    /// Gets or sets a flag indicating whether this session has been normally terminated.
    /// </summary>
    internal bool IsTerminated { get; set; }

    /// <summary>
    /// Only CreatedTime is set here; AcceptedTime and FinishedTime stay at default until assigned.
    /// </summary>
    public Session(Guid sessionId, SessionNode rootNode, InOut transferDirection, DateTime createdTime)
    {
        this.CreatedTime = createdTime;
        this.SessionId = sessionId;
        this.Direction = transferDirection;
        this.Root = rootNode;
    }

    /// <summary>
    /// Initializes hierarchy such that every node holds true reference to its children.
    /// Call this after full initialization from sources that don't support hierarchy.
    /// </summary>
    public Session UseChildrenState()
    {
        // Visit is post-order, so each folder's children are inferred before the folder itself;
        // leaves keep their own state.
        Root.Visit(n => n.State = n.InferChildrenSate(), visitLeaves: false);
        return this;
    }

    /// <summary>
    /// Leaves are the nodes with no children, which can include empty folders.
    /// </summary>
    public IEnumerable<SessionNode> GetFiles()
        => Root.GetLeafsOf(sessionNode => sessionNode.Children);

    public override string ToString() => this.ToJson();
}
