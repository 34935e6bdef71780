/*
 * Per-user daily counts of file protection events by identifier; MarkReported records reported
 * counts, and Remove drops one user's day.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.Family.Events;

namespace BrareVan.LorbeRel.Family.FileProtection;

internal interface IFamilyFileProtectionStore
{
    void Add(int userId, DateOnly day, FamilyEventIdentifier identifier, int count);
    IReadOnlyList<FileProtectionDayCount> Get(int userId);
    void MarkReported(int userId, DateOnly day, FamilyEventIdentifier identifier, int count);
    void Remove(int userId, DateOnly day);
    void Clear(int userId);
}
