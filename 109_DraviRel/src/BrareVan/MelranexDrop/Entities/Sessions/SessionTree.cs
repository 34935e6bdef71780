using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrareVan.MelranexDrop.Core;
using BrareVan.MelranexDrop.Utilities;
using BrareVan.MelranexDrop.Transfers;

namespace BrareVan.MelranexDrop.Entities.Sessions {
    public static class BuildSessionTreeItems {
        private const char EscapeSlash = '\\';
        private const char Underscore = '_';
        internal static void Append(this SessionNode root, Transfer transfer, TransferPath[] files) {
            foreach (var file in files) {
                root.Append(transfer, file);
            }

            // Folder sizes are sums of their children, so they can only be recomputed after every
            // file has been attached.
            root.RefreshNodeSizes();
        }

        /// <summary>
        /// Rebuilds FullPath top-down from the parent's FullPath and each child's FileName, so the
        /// root's FullPath must be set before calling this.
        /// </summary>
        public static void UpdateFullPath(this SessionNode node) {
            foreach (var nodeChild in node.Children) {
                nodeChild.FullPath = SessionUtilities.UnixCombinePath(node.FullPath, nodeChild.FileName);
                nodeChild.UpdateFullPath();
            }
        }


        private static void Append(this SessionNode root, Transfer transfer, TransferPath file) {
            // The relative path is sanitised here, so the folder part and name used below may
            // differ from the raw RelativePath.
            var (path, name) = file.RelativePath.SplitFilePath();
            var folderNode = root.EnsureTreePath(path);


            // The leaf is built with the file's own state when it has one, otherwise with the
            // transfer's current state.
            var leafNode = new SessionNode(path, name, file.FileId, file.Size, file.SizeCompleted,
                file.CoalesceState(transfer.GetCurrentState()).IntoNodeStatus(transfer, file.FileId),
                file.GetStatusCode(transfer)
            );
            folderNode.AppendChild(leafNode);
        }

        /// <summary>
        /// A rejected file is reported as Canceled unless no bytes moved and the last event was
        /// absent or not made by the peer; an unknown file id stays Rejected.
        /// </summary>
        internal static SessionNodeStatus IntoNodeStatus(this PathState? state, Transfer transfer, string fileId) {
            if (state == PathState.rejected) {
                // The back end returns rejected state despite the user effectively cancelling the file
                var transferPath = transfer.Paths.FirstOrDefault(x => x.FileId == fileId);
                if (transferPath == null) {
                    return SessionNodeStatus.Rejected;
                }

                var lastEvent = transferPath.GetLastStateEvent();
                // exists rejected and doesn't exist 'started' oe any other event
                if (lastEvent == null && transferPath.SizeCompleted == 0) {
                    return SessionNodeStatus.Rejected;
                }

                // Here ByPeer must be exactly false; a null ByPeer falls through to Canceled.
                if (lastEvent != null && transferPath.SizeCompleted == 0 && (lastEvent.ByPeer == false)) {
                    return SessionNodeStatus.Rejected;
                }
                return SessionNodeStatus.Canceled;
            }
            // A null state maps to Pending and any unlisted state maps to None.
            return PathStateToSessionNodeStatus(state);
        }

        internal static InOut IntoInOut(this TransferType type) {
            return type switch {
                TransferType.incoming => InOut.In,
                TransferType.outgoing => InOut.Out,
                _ => InOut.None,
            };
        }

        /// <summary>
        /// Throws on a string that is not a valid GUID; no fallback is attempted.
        /// </summary>
        internal static Guid StringToGuid(this string guid)
        {
            return new Guid(guid);
        }

        private static readonly char[] _separators = [Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar];

        /// <summary>
        /// Separators are kept so the path can still be split; the backslash is added back so it is
        /// replaced too, leaving '/' as the only separator on Windows.
        /// </summary>
        private static readonly char[] _invalidFileNameChars = Path.GetInvalidFileNameChars()
            .Except(_separators)
            .Concat([EscapeSlash]) // Reserved for future use. Filenames or folder names should not contain slashes!! In Windows there should not be slashes.
            .ToArray();

        /// <summary>
        /// Splits a file path.
        /// </summary>
        /// <param name="path">The full path</param>
        /// <returns>
        /// Folder path or <see cref="string.Empty"/> and the filename or last folder name.
        /// </returns>
        internal static (string folderPath, string fileName) SplitFilePath(this string path) {
            // Every invalid file-name character becomes '_', e.g. "a/b:c.txt" splits into ("a",
            // "b_c.txt") on Windows.
            path = StringReconverter.ReplaceAll(path, _invalidFileNameChars, Underscore);

            var lastIndex = path.LastIndexOfAny(_separators);
            if (lastIndex != -1)
            {
                // Only the last separator splits, e.g. "x/y/z.txt" gives ("x/y", "z.txt"); a path
                // with no separator gives an empty folder part.
                return (path.Substring(0, lastIndex), path.Substring(lastIndex + 1));
            }

            return (string.Empty, path);
        }

        /// <summary>
        /// Returns the folder node for the path, creating any missing ancestors; an empty path
        /// means the root itself.
        /// </summary>
        private static SessionNode EnsureTreePath(this SessionNode root, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return root;
            }

            var lastIndex = path.LastIndexOfAny(_separators);
            // With no separator the whole path is the folder name.
            lastIndex = lastIndex == -1 ? 0 : lastIndex + 1;
            var lastFolderName = path.Substring(lastIndex);
            // Matching needs both Path and FileName, since a node's Path is only its parent folder
            // part for files but the full path for folders.
            var node = root.Find(n => n.Path == path && n.FileName == lastFolderName);
            if (node is not null)
            {
                return node;
            }

            var currentNode = root;
            var begin = 0;
            // Walks each separator in turn, e.g. "a/b/c" visits "a" then "a/b" before the final
            // "c" is created below.
            var end = path.IndexOfAny(_separators, begin);
            while (end != -1)
            {
                var folderPath = path.Substring(0, end);
                var folderName = path.Substring(begin, end - begin);

                // Searches the whole tree from the root, not only under currentNode.
                node = root.Find(n => n.Path == folderPath && n.FileName == folderName);
                if (node is not null)
                {
                    currentNode = node;
                    begin = end + 1;
                    end = path.IndexOfAny(_separators, begin);
                    continue;
                }

                // Folder nodes use their path as Id, which is how IsFile tells them apart from
                // files.
                var childNode = new SessionNode(folderPath, folderName, folderPath, 0L);
                currentNode.AppendChild(childNode);
                currentNode = childNode;
                begin = end + 1;
                end = path.IndexOfAny(_separators, begin);
            }


            // Only reached when the full path was not found, so the last segment is always created
            // new.
            var leafNode = new SessionNode(path, path.Substring(begin), path, 0L);
            currentNode.AppendChild(leafNode);
            return leafNode;
        }

        private static void AppendChild(this SessionNode node, SessionNode child)
        {
            // Children is an array, so appending copies into a list and stores a new sorted array
            // each time.
            var list = new List<SessionNode>(node.Children.Length + 1);
            list.AddRange(node.Children);
            list.Add(child);
            list.Sort(new Utilities.SessionNodeComparer());
            node.Children = list.ToArray();
        }

        private static SessionNodeStatus PathStateToSessionNodeStatus(PathState? state) {
            return state switch {
                PathState.pending => SessionNodeStatus.Paused,
                PathState.started => SessionNodeStatus.InProgress,
                PathState.failed => SessionNodeStatus.Fail,
                PathState.completed => SessionNodeStatus.Success,
                PathState.paused => SessionNodeStatus.Paused,
                null => SessionNodeStatus.Pending,
                _ => SessionNodeStatus.None,
            };
        }
    }
}


namespace BrareVan.MelranexDrop.Entities.Sessions
{
    /// <summary>
    /// API session entity
    /// </summary>
    public class Session
    {
        /// <summary>
        /// The time when session was created.
        /// </summary>
        public DateTime CreatedTime { get; set; }

        /// <summary>
        /// The time when session was accepted.
        /// </summary>
        public DateTime AcceptedTime { get; set; }

        /// <summary>
        /// The time when session ended.
        /// </summary>
        public DateTime FinishedTime { get; set; }

        /// <summary>
        /// Session ID.
        /// </summary>
        public Guid SessionId { get; set; }

        /// <summary>
        /// Source that is used to start session.
        ///
        /// Possible values are: <see cref="StartSource.FromClient"/> and <see cref="StartSource.FromApplicationStart"/>.
        /// </summary>
        public StartSource StartSource { get; set; }

        /// <summary>
        /// The root node of the tree of files.
        /// </summary>
        public SessionNode Root { get; set; }

        /// <summary>
        /// Name of the peer that session is associated with.
        /// </summary>
        public string Peer => Root.FileName;

        /// <summary>
        /// Direction of the transfer.
        ///
        /// Possible values are: <see cref="InOut.In"/>, <see cref="InOut.Out"/> and <see cref="InOut.None"/>.
        /// </summary>
        public InOut Direction { get; set; }

        /// <summary>
        /// Is this session notification already shown to the user? (Windows only)
        /// </summary>
        public bool IsNotificationShown { get; set; }


        /// <summary>
        /// If session is terminated by request from peer we can't track file item states anymore.
        /// Setting the value to TRUE will ignore file events.
        /// </summary>
        internal bool IsTerminated { get; set; }

        public Session(Guid sessionId, SessionNode rootNode, InOut transferDirection, StartSource source, DateTime createdTime) {
            CreatedTime = createdTime;
            SessionId = sessionId;
            StartSource = source;
            Direction = transferDirection;
            Root = rootNode;
        }

        /// <summary>
        /// Only folders are visited, bottom-up, so each folder sees its children's already inferred
        /// states.
        /// </summary>
        public Session UseChildrenState() {
            Root.Visit(n => n.State = n.InferChildrenSate(), false);
            return this;
        }

        public IEnumerable<SessionNode> GetFiles() {
            // Leaves include empty folders, not just files.
            return Root.GetLeafsOf(sessionNode => sessionNode.Children);
        }

        public override string ToString() {
            return this.ToJson();
        }
    }
}


namespace BrareVan.MelranexDrop.Entities.Sessions
{
    /// <summary>
    /// API session node.
    /// </summary>
    public class SessionNode
    {
        /// <summary>
        /// Identifier of a session node.
        /// </summary>
        public string Id { get; set; } // for folders it is equal to path

        /// <summary>
        /// Path of a file or a folder.
        /// </summary>
        internal string Path { get; set; }

        /// <summary>
        /// Name of a folder or a file.
        /// </summary>
        public string FileName { get; set; }


        /// <summary>
        /// Downloaded or uploaded bytes count.
        /// </summary>
        public long Downloaded { get; set; }

        /// <summary>
        /// File or folder size in bytes.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Current state.
        /// </summary>
        public SessionNodeStatus State { get; set; }

        /// <summary>
        /// Progress state.
        /// </summary>
        public SessionNodeProgressState ProgressState { get; set; }

        /// <summary>
        /// Transfer finish status.
        /// </summary>
        public TransferFinishStatus ErrorId { get; set; }

        /// <summary>
        /// Session node constructor.
        /// </summary>
        /// <param name="path">Folder or file path.</param>
        /// <param name="fileName">A leaf folder or file name.</param>
        /// <param name="id">A session identifier.</param>
        /// <param name="size">Abstract node size in bytes.</param>
        public SessionNode(string path, string fileName, string id, long size) : this(path, fileName, id, size, 0, SessionNodeStatus.None, null) {

        }

        public string FullPath { get; set; } = "";

        public SessionNode[] Children { get; set; } = [];

        /// <summary>
        /// Session node constructor.
        /// </summary>
        /// <param name="path">Folder or file path.</param>
        /// <param name="fileName">A leaf folder or file name.</param>
        /// <param name="id">A session identifier.</param>
        /// <param name="size">Abstract node size in bytes.</param>
        /// <param name="downloaded">Downloaded bytes.</param>
        /// <param name="state">The state of node that is downloaded/uploaded.</param>
        /// <param name="statusCode">The status code.</param>
        public SessionNode(string path, string fileName, string id, long size, long downloaded, SessionNodeStatus state, long? statusCode) {
            Path = path;
            FileName = fileName;
            Id = id;
            Size = size;
            Downloaded = downloaded;
            State = state;
            if (statusCode.HasValue)
            {
                ErrorId = (TransferFinishStatus)(int)statusCode.Value;
                DetailedError = ErrorId.ToDescription();
            }
        }

        public string DetailedError { get; set; } = "";

        public override string ToString() {
            return this.ToJson();
        }

        public SessionNode this[int childIndex] => Children[childIndex];
    }
}

namespace BrareVan.MelranexDrop.Entities.Sessions {
    public static partial class SessionUtilities {

        /// <summary>
        /// Locates file in session
        /// </summary>
        /// <param name="session"></param>
        /// <param name="fileId"></param>
        /// <returns>File session or null if file id is not found.</returns>
        public static SessionNode? LocateFileInSession(this Session session, string fileId)
        {
            return LocateFileInSession(session.Root.Children, fileId);
        }

        internal static SessionNode? LocateFileInSession(SessionNode[] sessionFiles, string fileId)
        {
            var candidate = sessionFiles.FirstOrDefault(f => f.Id == fileId);
            if (candidate != null)
            {
                return candidate;
            }

            var searches = sessionFiles.Select(s => LocateFileInSession(s.Children, fileId));
            return searches.FirstOrDefault(candidateSearch => candidateSearch != null);
        }

        internal static bool IsFile(this SessionNode node) {
            // An empty folder has no children but its Id equals its Path, so it is not counted as
            // a file.
            return node.Children.Length == 0 && node.Id != node.Path;
        }

        /// <summary>
        /// Gets full path (including filename) to a file item.
        /// </summary>
        /// <param name="session">A session that file belongs to.</param>
        /// <param name="file">File item.</param>
        /// <returns>Full path with filename.</returns>
        internal static string GetPathOf(this Session session, SessionNode file)
        {
            // Incoming files still pending have no final location yet, so the downloads folder is
            // returned instead.
            if (session.Direction == InOut.In && file.State == SessionNodeStatus.Pending)
            {
                return Utilities.KnownFolders.DownloadsFolder;
            }

            var fullPath = StringReconverter.SlashesToPath(file.FullPath);
            // Relative paths are resolved against the downloads folder.
            return Path.IsPathRooted(fullPath) ? fullPath : Path.Combine(Utilities.KnownFolders.DownloadsFolder, fullPath);
        }

        internal static string GetTransferBasePath(this Transfer transfer)
        {
            // if present take the basepath
            var basePath = transfer.Paths.FirstOrDefault()?.BasePath ?? "";
            if (!string.IsNullOrEmpty(basePath))
            {
                return basePath;
            }

            // otherwise fetch the basepath from 'pending' state of transfer.States
            return transfer.Paths.SelectMany(transferPath => transferPath.States).FirstOrDefault(state => state.State == PathState.pending)?.BaseDir
                   ?? "";
        }

        internal static SessionNode BuildSessionRoot(this Transfer transfer)
        {
            // The root carries the peer ID as its name and the transfer ID as its Id.
            var sessionRoot =
                new SessionNode("", transfer.PeerID, transfer.ID.ToString(), transfer.GetSize(), 0, SessionNodeStatus.None, transfer.GetStatusCode())
                {
                    FullPath = transfer.GetTransferBasePath()
                };

            sessionRoot.Append(transfer, transfer.Paths);
            sessionRoot.UpdateFullPath();
            // Sizes are refreshed again here after Append already did so inside the append step.
            sessionRoot.RefreshNodeSizes();

            return sessionRoot;
        }

        public static string UnixCombinePath(string parent, string filename) {
            // Blank parent yields just the file name, e.g. ("", "a.txt") gives "a.txt" and ("d",
            // "a.txt") gives "d/a.txt".
            return string.IsNullOrWhiteSpace(parent) ? filename : $"{parent}/{filename}";
        }

        internal static SessionNode? Find(this SessionNode node, Func<SessionNode, bool> isFit) {
            if (isFit.Invoke(node)) {
                return node;
            }

            // Depth-first and pre-order, so the first match found in child order wins.
            return node.Children.Select(child => child.Find(isFit)).OfType<SessionNode>().FirstOrDefault();
        }

        /// <summary>
        /// Visits all nodes recursively and forwards path and file name of each leaf node to an action.
        ///
        /// Set 'visitLeaves' to true to be able to access fileId too.
        /// </summary>
        /// <param name="node">Input node.</param>
        /// <param name="action">Action to be performed. E.g visiting fileId of a leaf node.</param>
        /// <param name="visitLeaves">Determines whether leaves will be visited. If true then the fileId woll be forwarded to the action.</param>
        public static void Visit(this SessionNode node, Action<SessionNode> action, bool visitLeaves) {
            foreach (var child in node.Children) {
                child.Visit(action, visitLeaves);
            }

            // Children are visited before the parent, so a parent action always sees finished
            // children.
            if (node.Children.Length is not 0 || visitLeaves)
            {
                action.Invoke(node);
            }
        }

        internal static SessionNodeStatus InferChildrenSate(this SessionNode node) {
            var children = node.Children;
            // Order matters: earlier arms win, so any InProgress child makes the folder InProgress
            // even if others failed.
            return children switch {
                null => SessionNodeStatus.PartialSuccess,
                _ when children.All(c => c.State == SessionNodeStatus.Pending) => SessionNodeStatus.Pending,
                _ when children.Any(c => c.State == SessionNodeStatus.InProgress) => SessionNodeStatus.InProgress,
                _ when children.Any(c => c.State == SessionNodeStatus.Paused) => SessionNodeStatus.Paused,
                _ when children.All(c => c.State is SessionNodeStatus.None or SessionNodeStatus.Fail) => SessionNodeStatus.Fail,
                _ when children.All(c => c.State is SessionNodeStatus.Canceled) => SessionNodeStatus.Canceled,
                _ when children.All(c => c.State is SessionNodeStatus.TerminalRejected or SessionNodeStatus.Rejected) => SessionNodeStatus.Rejected,
                _ when children.All(c => c.State is SessionNodeStatus.Pending or SessionNodeStatus.Rejected or SessionNodeStatus.TerminalRejected) => SessionNodeStatus.Pending,
                _ when children.All(c => c.State is SessionNodeStatus.Success)
                       || (children.Any(c => c.State is SessionNodeStatus.Success)
                           && children.Any(c => c.State is SessionNodeStatus.Rejected or SessionNodeStatus.TerminalRejected)
                           && children.Any(c => c.State is SessionNodeStatus.Fail) is false) => SessionNodeStatus.Success,
                _ => SessionNodeStatus.PartialSuccess
            };
        }

        /// <summary>
        /// Check whether node is a leaf.
        /// </summary>
        /// <param name="sessionNode">Session node.</param>
        /// <returns><see langword="true"/> if node is a leaf, otherwise <see langword="false"/>.</returns>
        public static bool IsLeaf(this SessionNode sessionNode) {
            return sessionNode.Children.Length is 0;
        }

        public static void RefreshSessionSizes(this Session session) {
            // Completed leaves are first set fully downloaded so that folder totals reflect them.
            session.Root.Visit(ApplyLeafSize, true);
            session.Root.RefreshNodeSizes();
        }

        private static void ApplyLeafSize(SessionNode leafNode) {
            if (leafNode.Children.Length is not 0) {
                return;
            }

            if (leafNode.State is SessionNodeStatus.Success) {
                leafNode.Downloaded = leafNode.Size;
            }
        }

        public static void RefreshNodeSizes(this SessionNode node) {
            node.Visit(n => n.ApplyChildSizes(), false);
        }

        private static void ApplyChildSizes(this SessionNode node) {
            // Folders are overwritten with sums of their children, so any size given at
            // construction is lost.
            node.Downloaded = node.Children.Sum(c => c.Downloaded);
            node.Size = node.Children.Sum(c => c.Size);
        }

        internal static bool IsTerminalState(this SessionNode session) {
            // Paused, Pending, InProgress and None are not terminal.
            return session.State is
                // If state is among the terminal states - it means that end of transfer is confirmed
                SessionNodeStatus.Success or
                SessionNodeStatus.TerminalRejected or
                SessionNodeStatus.Rejected or SessionNodeStatus.Canceled or SessionNodeStatus.Fail;
        }

        internal static SessionNode? Find(this Session session, string fileId) {
            return session.Root.Find(fileId);
        }

        internal static SessionNode? Find(this SessionNode session, string fileId) {
            return session.Find(x => x.Id == fileId);
        }

        internal static SessionNode Remove(this SessionNode node, string fileId) {
            // An empty or null fileId matches every child, so all direct children are removed at
            // this level.
            var matchingChildren = node.Children.Where(x => string.IsNullOrEmpty(fileId) || x.Id == fileId).ToArray();
            if (matchingChildren.Any()) {
                // Once a match is found at this level, deeper levels are not searched.
                node.Children = node.Children.Except(matchingChildren).ToArray();
            }
            else {
                foreach (var nodeChild in node.Children) {
                    nodeChild.Remove(fileId);
                }
            }
            return node;
        }
    }

    #nullable enable
}

namespace BrareVan.MelranexDrop.Entities.Sessions
{
    /// <summary>
    /// Transfer finish status.
    /// </summary>
    public static class TransferFinishStatusExtensions
    {
        /// <summary>
        /// Description of the transfer finish status.
        /// </summary>
        /// <param name="status">Status</param>
        /// <returns>Description of the status.</returns>
        public static string ToDescription(this TransferFinishStatus status)
        {
            return status switch
            {
                TransferFinishStatus.None => "None",
                TransferFinishStatus.Finalized => "Transfer is finalized",
                TransferFinishStatus.BadPath => "Invalid path was provided",
                TransferFinishStatus.BadFile => "Could not open file",
                TransferFinishStatus.BadTransfer => "Transfer not found",
                TransferFinishStatus.BadTransferState => "Invalid transfer state",
                TransferFinishStatus.BadFileId => "Invalid file ID",
                TransferFinishStatus.IoError => "General IO error. Check logs for details.",
                TransferFinishStatus.TransferLimitsExceeded => "Transfer limits exceeded",
                TransferFinishStatus.MismatchedSize => "The file size has changed since adding it to the transfer",
                TransferFinishStatus.InvalidArgument => "Wrong argument provided",
                TransferFinishStatus.AddrInUse => "The socket address is already used",
                TransferFinishStatus.FileModified => "File modified",
                TransferFinishStatus.FilenameTooLong => "Filename is too long",
                TransferFinishStatus.AuthenticationFailed => "Failed to authenticate to the peer",
                TransferFinishStatus.StorageError => "Persistence error",
                TransferFinishStatus.DbLost => "Database is lost",
                TransferFinishStatus.FileChecksumMismatch => "Downloaded file checksum differs from the advertised one",
                TransferFinishStatus.FileRejected => "File was rejected",
                TransferFinishStatus.FileFailed => "File failed unrecoverably",
                TransferFinishStatus.FileFinished => "File was transferred",
                TransferFinishStatus.EmptyTransfer => "Empty transfer",
                TransferFinishStatus.ConnectionClosedByPeer => "Connection was closed by peer",
                TransferFinishStatus.TooManyRequests => "ToManyRequests",
                TransferFinishStatus.PermissionDenied => "PermissionDenied",
                _ => $"Unknown transfer finish status: {status}"
            };
        }
    }
}
