/*
 * Sorts nodes that have children ahead of childless ones, then orders nodes of the same kind by
 * ordinal file name.
 */
using System;
using System.Collections.Generic;
using BrareVan.DalroFen.Entities.Sessions;

namespace BrareVan.DalroFen.Utilities;

internal class SessionNodeComparer : IComparer<SessionNode>
{
    public int Compare(SessionNode? left, SessionNode? right)
    {
        // A null node counts as childless, so it sorts after any folder.
        bool leftIsFolder = left != null && left.Children.Length > 0;
        bool rightIsFolder = right != null && right.Children.Length > 0;

        return leftIsFolder != rightIsFolder
            ? leftIsFolder ? -1 : 1
            : String.CompareOrdinal(left?.FileName, right?.FileName);
    }
};
