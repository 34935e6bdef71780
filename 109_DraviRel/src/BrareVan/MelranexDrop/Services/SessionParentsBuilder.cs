/*
 * Maps every node of a session tree to its parent and walks those links upward to list a node's
 * ancestors. BuildSessionParentsDictionary stores the root with a null parent and then recurses
 * depth-first through each node's Children. BuildParentsArrayWithParentsDictionary follows that
 * map until it reaches the null entry, so one map can be built once and reused for many lookups.
 */
using System.Collections.Generic;
using System.Linq;
using BrareVan.MelranexDrop.Entities.Sessions;

namespace BrareVan.MelranexDrop.Services
{
    internal static class SessionParentsBuilder
    {
        private static void UpdateParentsMapping(Dictionary<string, SessionNode> parentsDict, SessionNode sessionFile, SessionNode parentFile)
        {
            // Entries are keyed by Id, so a later node with the same Id replaces the earlier
            // entry.
            parentsDict[sessionFile.Id] = parentFile;
        }
        
        private static void UpdateParentsMappingForChildren(Dictionary<string, SessionNode> parentsDict, SessionNode[] children, SessionNode parentFile)
        {
            foreach (var child in children)
            {
                UpdateParentsMapping(parentsDict, child, parentFile);
                UpdateParentsMappingForChildren(parentsDict, child.Children, child);
            }
        }
        
        public static Dictionary<string, SessionNode> BuildSessionParentsDictionary(Session session)
        {
            Dictionary<string, SessionNode> sessionParentsDictionary = new Dictionary<string, SessionNode>();
            // The root's null entry is the stop mark for the upward walk in
            // BuildParentsArrayWithParentsDictionary.
            UpdateParentsMapping(sessionParentsDictionary, session.Root, null);
            UpdateParentsMappingForChildren(sessionParentsDictionary, session.Root.Children, session.Root);
            return sessionParentsDictionary;
        }
        
        public static SessionNode[] BuildParentsArray(Session session, SessionNode resultFile)
        {
            var sessionParentsDictionary = BuildSessionParentsDictionary(session);
            return BuildParentsArrayWithParentsDictionary(sessionParentsDictionary, resultFile);
        }

        
        public static SessionNode[] BuildParentsArrayWithParentsDictionary(Dictionary<string, SessionNode> parentsDict, SessionNode resultFile)
        {
            var parents = new List<SessionNode>();
            var parent = resultFile;
            while (true)
            {
                // Throws KeyNotFoundException if a node on the path is not in the map. Example:
                // for root R, folder F and file X, the map holds X->F, F->R and R->null, so
                // starting from X gives [F, R], nearest parent first; starting from R gives an
                // empty array.
                parent = parentsDict[parent.Id];
                if (parent == null)
                {
                    return parents.ToArray();
                }

                parents.Add(parent);
            }
        }

        /// <summary>
        /// Filters lazily by Id, so every entry with that Id is dropped, not just the given
        /// instance.
        /// </summary>
        public static IEnumerable<SessionNode> Excluding(this SessionNode[] allItems, SessionNode itemToRemove)
        {
            foreach (var item in allItems)
            {
                if (item.Id != itemToRemove.Id)
                {
                    yield return item;
                }
            }
        }
    }
}
