/*
 * Keeps a de-duplicated set of labels and renders them comma-joined in set order; empty labels and
 * any containing "None", such as "exp:None", are never stored.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.AbTesting;

public class TestingGroups
{
    private HashSet<string> _testingGroups = new(); 

    public void AddGroup(string group)
    {
        if (string.IsNullOrEmpty(group) || group.Contains("None"))
        {
            return;
        }
        _testingGroups.Add(group);
    }

    public bool RemoveGroup(string group)
    {
        if (string.IsNullOrEmpty(group))
        {
            return false;
        }

        return _testingGroups.Remove(group);
    }

    public override string ToString()
    {
        return String.Join(",", _testingGroups);
    }
}
