/*
 * Builds and maintains the folder tree of a session from a transfer's file paths. The public
 * Append splits each file's relative path into a folder part and a name, EnsureTreePath finds or
 * creates the folder nodes for that part, and a leaf node is added whose status comes from
 * IntoNodeStatus. AppendChild keeps every child array sorted by SessionNodeComparer. Once all
 * files are added, sizes are summed upward. UpdateFullPath then derives each descendant's FullPath
 * from its parent's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrareVan.DalroFen.Core;
using BrareVan.DalroFen.Transfers;
using BrareVan.DalroFen.Utilities;
using static BrareVan.DalroFen.Core.StringReconverter;

namespace BrareVan.DalroFen.Entities.Sessions;

public static class BuildSessionTreeItems
{
    private const char EscapeSlash = '\\';
    private const char Underscore = '_';
    private static readonly char[] _separators = new char[]
    {
        Path.DirectorySeparatorChar,
        Path.AltDirectorySeparatorChar,
    };

    /// <summary>
    /// Backslash is removed from the invalid set along with the separators and then added back, so
    /// it is always replaced while '/' stays a separator. For example, "docs\a/b.txt" becomes
    /// "docs_a/b.txt".
    /// </summary>
    private static readonly char[] _invalidFileNameChars =
        Path.GetInvalidFileNameChars()
            .Except(_separators)
            .Concat(new[]
            {
                EscapeSlash,
            })
            .ToArray();

    /// <summary>
    /// Appends files to session root node tree 
    /// </summary>
    /// <param name="root">Root node</param>
    /// <param name="transfer">Transfer associated with the files</param>
    /// <param name="files">List of the files to appench on tree</param>
    internal static void Append(this SessionNode root, Transfer transfer, TransferPath[] files)
    {
        foreach (var f in files)
        {
            Append(root, transfer, f);
        }

        // Folder totals are recomputed once, after every file has been placed.
        root.RefreshNodeSizes();
    }

    /// <summary>
    /// Updates node and its properties according to the path separator
    /// </summary>
    /// <param name="node">Node to visit and check its children to update the path</param>
    public static void UpdateFullPath(this SessionNode node)
    {
        foreach (var child in node.Children)
        {
            // The parent's FullPath must already be set, because children are visited top-down. A
            // root FullPath of "/home/x" gives child "a" the FullPath "/home/x/a".
            child.FullPath = SessionUtilities.UnixCombinePath(node.FullPath, child.FileName);
            UpdateFullPath(child);
        }
    }

    private static void Append(this SessionNode root, Transfer transfer, TransferPath file)
    {
        var (path, name) = SplitFilePath(file.RelativePath);

        var item = EnsureTreePath(root, path);

        var node = new SessionNode(
            path,
            name,
            file.FileId,
            file.Size,
            file.SizeCompleted,
            file
                .CoalesceState(transfer.GetCurrentState())
                .IntoNodeStatus(transfer, file.FileId),
            file.GetStatusCode(transfer));

        item.AppendChild(node);
    }

    private static SessionNodeStatus IntoNodeStatus(
        this PathState? state,
        Transfer transfer,
        string fileId)
    {
        // Every state except rejected maps directly. A rejected file needs the transfer history to
        // tell a cancel from a rejection.
        if (state is not PathState.rejected)
        {
            return PathStateToSessionNodeStatus(state);
        }

        var path = transfer.Paths.FirstOrDefault(x => x.FileId == fileId);
        var lastEvent = path?.GetLastStateEvent();

        if (path == null || lastEvent == null)
        {
            return SessionNodeStatus.Rejected;
        }

        // True for a rejection made on this side: an outgoing transfer not rejected by the peer,
        // or an incoming one rejected by the peer.
        var isRejectedByLocalPer = transfer.Type == TransferType.outgoing
                                   && !lastEvent.ByPeer
                                   || transfer.Type == TransferType.incoming
                                   && lastEvent.ByPeer;

        // True once any path in the transfer, this one included, has recorded a state other than
        // rejected.
        var canceledUnsafe = path.States.Any(x => x.State is not PathState.rejected) ||
                             transfer
                                 .Paths
                                 .Any(x =>
                                     x.States.Any(y => y.State is not PathState.rejected));

        if (isRejectedByLocalPer || canceledUnsafe)
        {
            return SessionNodeStatus.Canceled;
        }

        return SessionNodeStatus.Rejected;
    }

    internal static InOut IntoInOut(this TransferType type) => type switch
    {
        TransferType.incoming => InOut.In,
        TransferType.outgoing => InOut.Out,
        _ => InOut.None,
    };

    internal static Guid StringToGuid(this string guid) => new(guid);

    /// <summary>
    /// Splits full path with file name to path and file name separately
    /// </summary>
    /// <param name="path">Path to split</param>
    /// <returns>Splitted path with file name and original file name</returns>
    private static (string, string) SplitFilePath(this string path)
    {
        // Splitting happens after the replacement, so only '/' can divide the path. "a/b/c.txt"
        // gives ("a/b", "c.txt"), and "c.txt" gives ("", "c.txt").
        path = path.ReplaceAll(_invalidFileNameChars, '_');
        var lastSlashIndex = path.LastIndexOfAny(_separators);

        return lastSlashIndex != -1
            ? (path.Substring(0, lastSlashIndex), path[(lastSlashIndex + 1)..])
            : (string.Empty, path);
    }

    private static SessionNode EnsureTreePath(this SessionNode root, string path)
    {
        // An empty folder part means the file sits directly under the root.
        if (string.IsNullOrEmpty(path))
        {
            return root;
        }

        var index = path.LastIndexOfAny(_separators);
        index = (index == -1) ? 0 : index + 1;
        var lastFolderName = path.Substring(index, path.Length - index);

        // Folder nodes created here store their own full relative path as Path. For "a/b", the
        // search is for Path "a/b" with FileName "b".
        var node = root.Find(n => n.Path == path && n.FileName == lastFolderName);

        if (node is not null)
        {
            return node;
        }

        var item = root;

        var startIndex = 0;
        var index2 = path.IndexOfAny(_separators, startIndex);

        while (index2 != -1)
        {
            var folderPath = path.Substring(0, index2);
            var folderName = path.Substring(startIndex, index2 - startIndex);

            // The search runs over the whole tree from the root, and this works because Path holds
            // the full prefix, for example "a" for the first segment of "a/b".
            node = root.Find(n => n.Path == folderPath && n.FileName == folderName);

            if (node is not null)
            {
                item = node;
            }
            else
            {
                // A folder node uses its path as its Id, so Id equals Path, which IsFile relies on
                // to tell folders from files.
                var folder = new SessionNode(folderPath, folderName, folderPath, 0);
                item.AppendChild(folder);
                item = folder;
            }

            startIndex = index2 + 1;
            index2 = path.IndexOfAny(_separators, startIndex);
        }

        // The last segment becomes the deepest folder, for example "b" for "a/b". It is created
        // only because the search above found no match.
        var file = new SessionNode(
            path,
            path.Substring(startIndex, path.Length - startIndex),
            path,
            0);

        item.AppendChild(file);

        return file;
    }

    private static void AppendChild(this SessionNode node, SessionNode child)
    {
        // A new array replaces Children, and it is sorted after each insert, so the order holds
        // however files arrive.
        var list = new List<SessionNode>(node.Children.Length + 1);

        list.AddRange(node.Children);
        list.Add(child);
        list.Sort(new SessionNodeComparer());

        node.Children = list.ToArray();
    }

    /// <summary>
    /// Both pending and paused show as Paused, a null state shows as Pending, and any state not
    /// listed maps to None.
    /// </summary>
    private static SessionNodeStatus PathStateToSessionNodeStatus(PathState? state) => state switch
    {
        PathState.pending => SessionNodeStatus.Paused,
        PathState.paused => SessionNodeStatus.Paused,
        PathState.started => SessionNodeStatus.InProgress,
        PathState.failed => SessionNodeStatus.Fail,
        PathState.completed => SessionNodeStatus.Success,
        null => SessionNodeStatus.Pending,
        _ => SessionNodeStatus.None,
    };
}
