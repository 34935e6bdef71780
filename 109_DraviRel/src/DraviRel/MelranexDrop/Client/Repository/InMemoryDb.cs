/*
 * Keeps sessions in a dictionary keyed by Guid, with a secondary index by peer, and persists the
 * whole store as one JSON file. Start must run first: it picks the file, loads it, rebuilds the
 * peer index and drops sessions whose root is a leaf. Without a file name, everything works in
 * memory and Flush does nothing. Nearly every method takes one lock, which is re-entered freely
 * because the methods call each other while holding it. AddSession, DeleteSessionFile and
 * DeleteMany write the file at once, while UpdateSession, UpdateSessionFile and DeleteSession
 * change memory only until the next Flush or Stop.
 */
using DraviRel.MelranexDrop.Client.Common;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using Newtonsoft.Json;
using DraviRel.MelranexDrop.Client.Entities.Sessions;
using DraviRel.MelranexDrop.Client.Repository.Entities;
using DraviRel.MelranexDrop.Client.Core;
using DraviRel.MelranexDrop.Client.Services;
using DraviRel.MelranexDrop.Client.Utilities;

namespace DraviRel.MelranexDrop.Client.Repository
{
    public class InMemoryDb : ILiteDbFactory, IEnumerable<Session>
    {
        /// <summary>
        /// ReadFromDisk replaces this object wholesale, so callers should keep no long-lived
        /// reference to an older one; Sessions always reads through the current one.
        /// </summary>
        public InMemoryRepository Repository { get; private set; } = new InMemoryRepository();

        public string DbFileName { get; private set; } = "";
        private readonly object _lock = new object();
        /// <summary>
        /// Maps a peer to its sessions. AddSession, DeleteSession and RebuildIndices keep it in
        /// step with Sessions, so any bulk change must end with RebuildIndices.
        /// </summary>
        private IndexInDictionary<string, Session> PeerIndex { get; }
        public Dictionary<Guid, Session> Sessions => Repository.Sessions;

        public InMemoryDb()
        {
            PeerIndex = new IndexInDictionary<string, Session>(session => session.Peer);
        }

        public void Start(string dbFileName)
        {
            lock (_lock)
            {
                // The name gets a .json suffix, so "transfers" becomes "transfers.json", while
                // null or empty stays empty and means no file. The order matters: the index must
                // be rebuilt from the loaded sessions before CleanupDb, because DeleteSession also
                // removes each session from the index.
                DbFileName = EnsureEndsWithJson(dbFileName);
                ReadFromDisk();
                RebuildIndices();
                CleanupDb();
            }
        }

        private void CleanupDb()
        {
            // Ids are copied to an array first so the dictionary is not changed while it is
            // enumerated. These removals are not written to disk here.
            var fileNonExistingSessions = GetAllSessions().Where(session => session.Root.IsLeaf()).Select(s => s.SessionId).ToArray();
            foreach (var delSession in fileNonExistingSessions)
            {
                DeleteSession(delSession);
            }
        }

        private void RebuildIndices()
        {
            // Cleared and refilled from scratch, so it stays correct after the repository object
            // is replaced or many sessions are removed.
            PeerIndex.Clear();

            foreach (var session in Repository.Sessions.Values)
            {
                PeerIndex.Add(session);
            }
        }

        private void ReadFromDisk()
        {
            // A missing name or file yields an empty repository rather than an error.
            if (string.IsNullOrEmpty(DbFileName) || !File.Exists(DbFileName))
            {
                Repository = new InMemoryRepository();
                return;
            }

            try
            {
                lock (_lock)
                {
                    var fileText = File.ReadAllText(DbFileName);
                    Repository = fileText.FromJson<InMemoryRepository>();
                }
            }
            catch
            {
                // Any read or parse failure also starts from an empty repository. The file on disk
                // is overwritten only at the next Flush.
                Repository = new InMemoryRepository();
            }
        }

        public void Stop()
        {
            // Only writes the current state to disk; nothing is released.
            Flush();
        }

        public bool UpdateSession(Guid sessionId, Action<Session> modifySessionAction)
        {
            lock (_lock)
            {
                // An unknown id returns false without calling the action. A known session is
                // passed to the action under the lock, and the change is not flushed.
                if (!SessionExists(sessionId))
                {
                    return false;
                }

                var session = GetSession(sessionId);
                modifySessionAction.Invoke(session);

                return true;
            }
        }

        public bool UpdateSessionFile(Guid sessionId, string fileId, Action<Session, SessionNode, SessionNode[]> modifySessionNodeAction)
        {
            var retVal = true;
            lock (_lock)
            {
                // The && evaluates UpdateSession first, so retVal already holds the lambda's
                // verdict when it is read. A known session with a missing file gives true && false
                // = false, and an unknown session gives false.
                retVal = UpdateSession(sessionId, session =>
                {
                    // Searches the root's children, whereas DeleteSessionFile passes the whole
                    // session to the other overload.
                    var foundNode = SessionUtilities.LocateFileInSession(session.Root.Children, fileId);
                    if (foundNode != null)
                    {
                        // The ancestors of the file are handed to the callback along with the
                        // session and the node.
                        var parentsOfFile = SessionParentsBuilder.BuildParentsArray(session, foundNode);

                        modifySessionNodeAction.Invoke(session, foundNode, parentsOfFile);
                    }
                    else
                    {
                        retVal = false;
                    }
                }) && retVal;
            }

            return retVal;
        }

        /// <summary>
        /// Removes node from its nearest parent, parentsOfFile[0], and keeps climbing while a
        /// parent is left empty. It returns the chain from the first parent that still has
        /// children. Example: root &gt; A &gt; f with parents [A, root]. f leaves A; A is now
        /// empty, so A leaves root. If root has other children the result is [root], otherwise [].
        /// </summary>
        private static SessionNode[] DeleteSessionNode(SessionNode node, SessionNode[] parentsOfFile)
        {
            // list of parents always implies at least a root exists, unless empty list given and that is wrong use.
            if (!parentsOfFile.Any())
            {
                return parentsOfFile;
            }
            var parent = parentsOfFile[0];
            // exclude the file node - we found it.
            parent.Children = SessionParentsBuilder.Excluding(parent.Children, node).ToArray();

            // if node is not a root node - but THE parent (a folder) (has no more children folders/file nodes).
            if (parent.Children.Any())
            {
                // parent still has children
                return parentsOfFile;
            }

            // Skip(1) moves up one level, and the emptied parent becomes the node to remove.
            return DeleteSessionNode(parent, parentsOfFile.Skip(1).ToArray());
        }

        public bool DeleteSessionFile(Guid sessionId, string fileId, Action<Session, SessionNode[]> deleteFileAction)
        {
            var retVal = true;
            lock (_lock)
            {
                var retVal1 = UpdateSession(sessionId, session =>
                {
                    var foundNode = SessionUtilities.LocateFileInSession(session, fileId);
                    if (foundNode != null)
                    {
                        var parentsOfFile = SessionParentsBuilder.BuildParentsArray(session, foundNode);
                        // parentsOfFile now holds only the ancestors that kept children, and this
                        // trimmed array is what the callback receives.
                        parentsOfFile = DeleteSessionNode(foundNode, parentsOfFile);

                        // Sizes are recomputed only while the session still has files; a session
                        // left with none is deleted below instead.
                        if (session.Root.HasLeafs())
                        {
                            session.RefreshSessionSizes();
                        }

                        // The callback runs inside the lock, before any session removal.
                        deleteFileAction.Invoke(session, parentsOfFile);
                    }
                    else
                    {
                        retVal = false;
                    }
                });


                // GetSession is only called when UpdateSession found the session, since it
                // throws for an id that does not exist.
                if (retVal1 && !GetSession(sessionId).Root.HasLeafs())
                {
                    DeleteSession(sessionId);
                }
                // Writes the file whether or not anything was found, so the deletion and any
                // session removal reach disk together.
                Flush();

                // True only when both the session and the file were found.
                return retVal1 && retVal;
            }
        }

        public SessionNode GetSessionFile(Session session, string fileId)
        {
            lock (_lock)
            {
                return SessionUtilities.LocateFileInSession(session, fileId);
            }
        }

        public bool DeleteSession(Guid sessionId)
        {
            lock (_lock)
            {
                if (!SessionExists(sessionId))
                {
                    return false;
                }

                var session = GetSession(sessionId);
                // The stored session object is removed from the peer index before the dictionary
                // entry goes. Nothing is flushed.
                PeerIndex.Remove(session);

                Repository.Sessions.Remove(sessionId);
                return true;
            }
        }

        public void Flush()
        {
            if (string.IsNullOrEmpty(DbFileName))
            {
                return;
            }

            lock (_lock)
            {
                var jsonText = Repository.ToJson();
                // The whole repository is rewritten on every flush.
                File.WriteAllText(DbFileName, jsonText);
            }
        }

        public void AddSession(Session session)
        {
            lock (_lock)
            {
                // A session with the same id replaces the existing dictionary entry.
                Sessions[session.SessionId] = session;
                PeerIndex.Add(session);
                Flush();
            }
        }

        public Session[] GetAllSessions()
        {
            lock (_lock)
            {
                // Returns a new array, so callers can iterate it after the lock is released.
                return Sessions.Count <= 0 ? Array.Empty<Session>() : Sessions.Values.ToArray();
            }
        }

        public Session[] GetAllWhere(Func<Session, bool> func)
        {
            lock (_lock)
            {
                // ToArray runs the filter now, under the lock; Where alone would defer it until
                // later enumeration, outside the lock.
                var data = Sessions.Values.Where(func).ToArray();
                return data.Length <= 0 ? Array.Empty<Session>() : data;
            }
        }

        public void DeleteMany(Func<Session, bool> func)
        {
            lock (_lock)
            {
                // Keys are gathered into an array before removal, because removing from a
                // Dictionary while enumerating it throws.
                foreach (var sessionPair in Sessions.Where(sessionPair => func(sessionPair.Value)).Select(sessionPairSelect => sessionPairSelect.Key).ToArray())
                {
                    Sessions.Remove(sessionPair);
                }
                // The peer index is rebuilt rather than patched, since the removed sessions are
                // not tracked one by one.
                RebuildIndices();
                Flush();
            }
        }

        public Session GetSession(Guid sessionId)
        {
            lock (_lock)
            {
                if (Sessions.TryGetValue(sessionId, out var session))
                {
                    return session;
                }

                // UpdateSession and DeleteSession check SessionExists first; any other caller
                // passing an unknown id gets InvalidDataException.
                throw new InvalidDataException($"GetSession asked to get session that doesn't exist: '{sessionId}'.");
            }
        }

        public bool SessionExists(Guid sessionId)
        {
            lock (_lock)
            {
                return Sessions.ContainsKey(sessionId);
            }
        }

        public void RemoveAllPeerSession(string peer)
        {
            // A null or empty peer removes nothing.
            if (string.IsNullOrEmpty(peer))
            {
                return;
            }

            lock (_lock)
            {
                // Ids come from the peer index. DeleteMany then re-enters the lock, removes them,
                // rebuilds the index and flushes, and RemoveKey finally drops the peer key.
                var sessionValues = PeerIndex.GetValues(peer).Select(session => session.SessionId).ToArray();
                DeleteMany(sessionItem => sessionValues.Contains(sessionItem.SessionId));
                PeerIndex.RemoveKey(peer);
            }
        }

        public Session[] GetPeerSessions(string peer)
        {
            if (string.IsNullOrEmpty(peer))
            {
                // A null or empty peer yields an empty array without touching the index.
                return Array.Empty<Session>();
            }
            lock (_lock)
            {
                return PeerIndex.GetValues(peer);
            }
        }

        public string[] GetAllPeers()
        {
            lock (_lock)
            {
                return PeerIndex.Keys;
            }
        }

        private static string EnsureEndsWithJson(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }

            // The suffix test is case-sensitive, so "a.JSON" becomes "a.JSON.json".
            if (!path.EndsWith(".json"))
            {
                path += ".json";
            }
            return path;
        }

        public IEnumerator<Session> GetEnumerator()
        {
            // Enumerates the live dictionary values without taking the lock, unlike
            // GetAllSessions. Adding or removing a session during the loop makes the enumerator
            // throw.
            return Repository.Sessions.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
