using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.DalroFen.Transfers;
using BrareVan.DalroFen.Utilities;

namespace BrareVan.DalroFen.Entities.Sessions;

/// <summary>
/// Search, traversal, state inference and size aggregation over session node trees.
/// </summary>
public static class SessionUtilities
{
    /// <summary>
    /// Locates single file in the session
    /// </summary>
    /// <param name="session">Session to search for file</param>
    /// <param name="fileId">File identifier to search</param>
    public static SessionNode LocateFileInSession(this Session session, string fileId)
        => LocateFileInSession(session.Root.Children, fileId);

    /// <summary>
    /// Locates single file in the session
    /// </summary>
    /// <param name="sessionFiles">Session files to search for file</param>
    /// <param name="fileId">File identifier to search</param>
    internal static SessionNode? LocateFileInSession(SessionNode[] sessionFiles, string fileId)
    {
        // Direct children are checked before descending, so a shallower match wins over a deeper
        // one.
        var targetFile = sessionFiles.FirstOrDefault(f => f.Id == fileId);
        if (targetFile is not null)
        {
            return targetFile;
        }

        return sessionFiles
            .Select(sessionFile => LocateFileInSession(sessionFile.Children, fileId))
            .FirstOrDefault(candidateSearch => candidateSearch is not null);
    }

    /// <summary>
    /// Checks whether current node represents a file, not folder
    /// </summary>
    /// <param name="node">Node to check</param>
    /// <returns>True if node is file, otherwise false</returns>
    internal static bool IsFile(this SessionNode node) => node.Children.Length == 0 && node.Id != node.Path;

    internal static string GetTransferBasePath(this Transfer transfer)
    {
        // Falls back to the BaseDir of the first pending state when the first path has no
        // BasePath; empty when neither exists.
        var basePath = transfer.Paths.FirstOrDefault()?.BasePath ?? string.Empty;
        if (!string.IsNullOrEmpty(basePath))
        {
            return basePath;
        }

        return transfer.Paths
            .SelectMany(transferPath => transferPath.States)
            .FirstOrDefault(state => state.State == PathState.pending)
            ?.BaseDir ?? string.Empty;
    }

    /// <summary>
    /// Builds session root node and composes all session tree files and folders
    /// </summary>
    /// <param name="transfer">Transfer to which will build root node</param>
    /// <returns>Session node</returns>
    internal static SessionNode BuildSessionRoot(this Transfer transfer)
    {
        var root = new SessionNode(
            "",
            transfer.PeerID,
            transfer.ID.ToString(),
            transfer.GetSize(),
            0,
            SessionNodeStatus.None,
            transfer.GetStatusCode()) { FullPath = transfer.GetTransferBasePath() };

        // Append already refreshes sizes, but the refresh is repeated after full paths are set, so
        // the root also ends with summed sizes.
        root.Append(transfer, transfer.Paths);
        root.UpdateFullPath();
        root.RefreshNodeSizes();
        return root;
    }

    /// <summary>
    /// Combines parent path with a filename.
    /// </summary>
    /// <param name="parent">Parent path</param>
    /// <param name="filename">Filename</param>
    public static string UnixCombinePath(string parent, string filename)
        => string.IsNullOrWhiteSpace(parent) ? filename : $"{parent}/{filename}";

    /// <summary>
    /// Searches for node by matching predicate 
    /// </summary>
    /// <param name="node">Node to start searching</param>
    /// <param name="isFit">Predicate to check if current node should be returned</param>
    /// <returns>Checked node if matched, otherwise null</returns>
    internal static SessionNode? Find(this SessionNode node, Func<SessionNode, bool> isFit)
        => isFit(node)
            ? node
            : node
                .Children
                .Select(child => child.Find(isFit))
                .OfType<SessionNode>()
                .FirstOrDefault();

    /// <summary>
    /// Visits children of specified node
    /// </summary>
    /// <param name="node">Node to visit and get all child items</param>
    /// <param name="action">Action to execute on all nodes</param>
    /// <param name="visitLeaves">Whether to execute the action on leaf nodes too</param>
    public static void Visit(this SessionNode node, Action<SessionNode> action, bool visitLeaves)
    {
        foreach (var child in node.Children)
        {
            // Children run first, so every action sees already-updated descendants.
            child.Visit(action, visitLeaves);
        }

        if (node.Children.Length == 0 && !visitLeaves)
        {
            return;
        }

        action(node);
    }

    /// <summary>
    /// Checks node chlidren states and sets node state
    /// </summary>
    /// <param name="node">Node containing children states</param>
    /// <returns>Node state if children states are the same, otherwise PartialSuccess</returns>
    internal static SessionNodeStatus InferChildrenSate(this SessionNode node)
    {
        var children = node.Children;

        if (children is not null)
        {
            if (children.All(c => c.State == SessionNodeStatus.Pending))
            {
                return SessionNodeStatus.Pending;
            }

            if (children.Any(c => c.State == SessionNodeStatus.InProgress))
            {
                return SessionNodeStatus.InProgress;
            }

            if (children.Any(c => c.State == SessionNodeStatus.Paused))
            {
                return SessionNodeStatus.Paused;
            }

            // None counts as failure here, so folders whose children never got a state read as
            // Fail.
            if (children.All(
                    c => c.State == SessionNodeStatus.Fail ||
                         c.State == SessionNodeStatus.None))
            {
                return SessionNodeStatus.Fail;
            }

            if (children.All(c => c.State == SessionNodeStatus.Canceled))
            {
                return SessionNodeStatus.Canceled;
            }

            if (children.All(c => c.State == SessionNodeStatus.Success))
            {
                return SessionNodeStatus.Success;
            }

            if (children.All(
                    c => c.State == SessionNodeStatus.Rejected ||
                         c.State == SessionNodeStatus.Success))
            {
                return SessionNodeStatus.Rejected;
            }

            if (children.All(c => c.State == SessionNodeStatus.Pending ||
                                  c.State == SessionNodeStatus.Rejected ||
                                  c.State == SessionNodeStatus.Success))
            {
                return SessionNodeStatus.Pending;
            }

            if (children.All(c => c.State == SessionNodeStatus.Success) ||

                children.Any(c => c.State == SessionNodeStatus.Success) &&
                children.Any(c => c.State == SessionNodeStatus.Rejected ||
                                  c.State == SessionNodeStatus.Success) &&
                !children.Any(c => c.State == SessionNodeStatus.Fail))
            {
                return SessionNodeStatus.Success;
            }
        }

        // Any mix not matched above, such as Success with Fail, gives PartialSuccess.
        return SessionNodeStatus.PartialSuccess;
    }

    public static bool IsLeaf(this SessionNode sessionNode) => sessionNode.Children.Length == 0;

    /// <summary>
    /// Refreshes session data sizes
    /// </summary>
    /// <param name="session">Session to refresh sizes</param>
    public static void RefreshSessionSizes(this Session session)
    {
        // Completed leaves are marked fully downloaded before folder totals are summed.
        session.Root.Visit(ApplyLeafSize, true);
        session.Root.RefreshNodeSizes();
    }

    private static void ApplyLeafSize(SessionNode leafNode)
    {
        if (leafNode.Children.Length != 0)
        {
            return;
        }

        if (leafNode.State is SessionNodeStatus.Success)
        {
            leafNode.Downloaded = leafNode.Size;
        }
    }

    /// <summary>
    /// Visits children and refreshes downloaded bytes
    /// </summary>
    /// <param name="node">Node with children to refresh sizes</param>
    public static void RefreshNodeSizes(this SessionNode node) => node.Visit(n => n.ApplyChildSizes(), false);

    private static void ApplyChildSizes(this SessionNode node)
    {
        // Folders are overwritten with the sum of their children; leaves are skipped by Visit, so
        // their values are the source.
        node.Downloaded = node.Children.Sum(c => c.Downloaded);
        node.Size = node.Children.Sum(c => c.Size);
    }

    internal static bool IsTerminalState(this SessionNode session)
        => session.State is SessionNodeStatus.Rejected or
            SessionNodeStatus.Success or
            SessionNodeStatus.Fail or
            SessionNodeStatus.Canceled or
            SessionNodeStatus.PartialSuccess;

    internal static SessionNode? Find(this Session session, string fileId) => Find(session.Root, fileId);

    internal static SessionNode? Find(this SessionNode session, string fileId) =>
        session.Find(x => x.Id == fileId);

    internal static SessionNode Remove(this SessionNode node, string fileId)
    {
        // A null or empty fileId matches every child, clearing this node's children.
        var removableChildren = node.Children.Where(x => string.IsNullOrEmpty(fileId) || x.Id == fileId)
            .ToArray();

        // Once matches are removed at this level, deeper levels are not searched.
        if (removableChildren.Any())
        {
            node.Children = node.Children.Except(removableChildren).ToArray();
            return node;
        }

        foreach (var child in node.Children)
        {
            child.Remove(fileId);
        }

        return node;
    }
}
