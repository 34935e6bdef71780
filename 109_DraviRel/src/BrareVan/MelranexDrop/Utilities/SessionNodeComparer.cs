/*
 * Sorts session nodes so that nodes with children come before nodes without. Within each group
 * they are ordered by ordinal file name, so a folder "b" precedes a file "a", and "B" precedes
 * "a".
 */
using System.Collections.Generic;
using BrareVan.MelranexDrop.Entities.Sessions;

namespace BrareVan.MelranexDrop.Utilities
{
	internal class SessionNodeComparer : IComparer<SessionNode>
	{
		public int Compare(SessionNode left, SessionNode right)
		{
			bool leftHasChildren = left.Children.Length != 0;
			bool rightHasChildren = right.Children.Length != 0;
			if (leftHasChildren == rightHasChildren)
			{
				return string.CompareOrdinal(left.FileName, right.FileName);
			}
			if (!leftHasChildren)
			{
				return 1;
			}
			return -1;
		}
	}
}
